/*
 * Sets up one table's statistics row. The first Text found on the object or its children gets the
 * text color, and the object's Image gets the image color. Variable 0 of the title gets the table
 * number, and the gauge jumps to ratio and fills with the image color. Each part is skipped when
 * absent.
 */
using UnityEngine;

public class UITableOperationStatistics : UnityEngine.MonoBehaviour
{
    public UITextVariable textOperationTitle;
    public UIDrawElementImagesGauge imagesGauge;

    public void SetupTableOperationStatistics(int table, float ratio, Color colorImage, Color colorText)
    {
        if (GetComponentInChildren<UnityEngine.UI.Text>())
        {
            GetComponentInChildren<UnityEngine.UI.Text>().color = colorText;
        }
        if (GetComponent<UnityEngine.UI.Image>())
        {
            GetComponent<UnityEngine.UI.Image>().color = colorImage;
        }
        if (textOperationTitle)
        {
            textOperationTitle.SetVariable(0, table.ToString());
        }
        if (imagesGauge)
        {
            imagesGauge.ResetToValue(ratio);
            imagesGauge.SetColorToFill(colorImage);
        }
    }
}
