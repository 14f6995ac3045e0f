/*
 * On Start, fills the attached Text with the language ID, language, region, currency code and
 * currency symbol from PreciseLocale, one per line.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreciseLocaleText : MonoBehaviour
{
    void Start ()
    {
        Text text = GetComponent<Text>();
        text.text = string.Format("LANGUAGE ID: {0} \nLANGUAGE: {1} \n REGION: {2} \n CURRENCY CODE: {3} \n CURRENCY SYMBOL: {4}", PreciseLocale.GetLanguageID(), PreciseLocale.GetLanguage(), PreciseLocale.GetRegion(), PreciseLocale.GetCurrencyCode(), PreciseLocale.GetCurrencySymbol());
    }
}
