using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class suggestionButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
