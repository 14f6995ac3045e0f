// Stand-ins for Unity's modules: UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement,
// UnityEngine.Analytics and UnityEngine.Purchasing (billing). Plain components holding their state;
// nothing is drawn. The billing stand-in answers unpaid: every purchase fails and restore restores nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity's UnityEvent, Invoke here calls the listeners on a copy of the list. An
    /// exception from one listener is not caught, so the listeners after it do not run.
    /// </summary>
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action a) => listeners.Add(a);
        public void RemoveListener(Action a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) => listeners.Add(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T v) { foreach (var l in listeners.ToArray()) l(v); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData d); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData d); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData d); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData d); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData d); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData d); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData d); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData d); }
    public class PointerEventData { public Vector2 position, delta, pressPosition; public GameObject pointerPress; }
    public class EventSystem : MonoBehaviour { public static EventSystem current; public GameObject currentSelectedGameObject; }
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// This is empty for every graphic here. In Unity, Image and RawImage override it to size
        /// the rect to their sprite or texture.
        /// </summary>
        public void SetNativeSize() { }
        /// <summary>
        /// This sets color.a at once and ignores the duration and the time-scale flag. Unity
        /// instead tweens the CanvasRenderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float a, float d, bool i) => color.a = a;
    }
    public class MaskableGraphic : Graphic { }
    /// <summary>
    /// The preferred sizes are estimates from the character count and the font size, not font
    /// metrics. For example, 5 characters at size 14 give 42 wide and 16.8 high.
    /// </summary>
    public class Text : MaskableGraphic { public string text = ""; public int fontSize = 14; public float preferredWidth => text.Length * fontSize * 0.6f; public float preferredHeight => fontSize * 1.2f; }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1;
        public bool preserveAspect;
        public Type type;
    }
    public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
    }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>What a tap does: runs onClick when the button can be pressed.</summary>
        public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }
    /// <summary>
    /// Setting isOn does not fire onValueChanged here, while Unity's isOn setter invokes it.
    /// </summary>
    public class Toggle : Selectable { public bool isOn; public UnityEvent<bool> onValueChanged = new UnityEvent<bool>(); }
    public class InputField : Selectable
    {
        /// <summary>
        /// Assigning text here fires nothing, while Unity's InputField invokes onValueChanged when
        /// text is set.
        /// </summary>
        public string text = "";
        public bool isFocused;
        public Text textComponent;
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public OnValidateInput onValidateInput;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>(), onValueChanged = new UnityEvent<string>();
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
    }
    /// <summary>
    /// The normalized positions are plain fields that do not move content, unlike Unity's
    /// ScrollRect.
    /// </summary>
    public class ScrollRect : MonoBehaviour { public RectTransform content; public bool horizontal, vertical = true; public float horizontalNormalizedPosition, verticalNormalizedPosition = 1; public Vector2 velocity, normalizedPosition; public void StopMovement() => velocity = Vector2.zero; }
    public class LayoutElement : MonoBehaviour { public float minWidth, minHeight, preferredWidth, preferredHeight, flexibleWidth, flexibleHeight; public bool ignoreLayout; }
    public class RectOffset { public int left, right, top, bottom; public RectOffset() { } public RectOffset(int l, int r, int t, int b) { left = l; right = r; top = t; bottom = b; } }
    public class LayoutGroup : MonoBehaviour { public RectOffset padding = new RectOffset(); }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }
    public class ContentSizeFitter : MonoBehaviour { }
    public class Mask : MonoBehaviour { }
    public class CanvasScaler : MonoBehaviour { }
    public class GraphicRaycaster : MonoBehaviour { }
    /// <summary>
    /// This is empty, so no layout is ever computed. Unity recalculates the layout here at once.
    /// </summary>
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform t) { } }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>No scene files here: loading a scene logs it; the start builds its objects in code.</summary>
    public static class SceneManager
    {
        public static event Action<string> SceneRequested;
        public static AsyncOperation LoadSceneAsync(string name) { Debug.Log("LoadScene " + name); SceneRequested?.Invoke(name); return new AsyncOperation(); }
        public static void LoadScene(string name) => LoadSceneAsync(name);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    /// <summary>Prints each event it records.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            Debug.Log("Analytics " + name + (data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, UserCancelled, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public class ProductDefinition { public string id; public ProductType type; }
    public class ProductMetadata { public string localizedPriceString = "", isoCurrencyCode = "EUR"; public decimal localizedPrice; }
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public bool hasReceipt => false;
        public string transactionID;
    }
    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
        public Product[] all => list.ToArray();
    }
    public class PurchaseEventArgs { public Product purchasedProduct; }
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product p, PurchaseFailureReason r);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product p); void InitiatePurchase(string id); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> done); }
    public class StandardPurchasingModule { public static StandardPurchasingModule Instance() => new StandardPurchasingModule(); }
    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule m) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType t) { products.list.Add(new Product { definition = new ProductDefinition { id = id, type = t } }); return this; }
    }
    /// <summary>The store: every purchase is answered as not paid; restore finds nothing.</summary>
    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized is called synchronously inside Initialize. Unity calls it later, once the
        /// store answers.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener l, ProductCollection p) { listener = l; products = p; }
            public void InitiatePurchase(Product p) { Debug.Log("Billing: " + p?.definition.id + " not paid"); listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined); }
            public void InitiatePurchase(string id) => InitiatePurchase(products.WithID(id));
        }
        class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            public void RestoreTransactions(Action<bool> done) { Debug.Log("Billing: nothing to restore"); done(false); }
        }
    }
}
