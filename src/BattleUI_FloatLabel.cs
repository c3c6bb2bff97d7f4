/*
 * Sets the same text on every attached UILabel and schedules the label object's destruction;
 * FloatLabelParam carries hit type, value, duration, step and color for one label.
 */
using UnityEngine;

public class BattleUI_FloatLabel : MonoBehaviour
{
    public UILabel[] CsUiLabels;

    public void SetLabelText(string text)
    {
        for (int i = 0; i < CsUiLabels.Length; i++)
        {
            CsUiLabels[i].text = text;
        }
    }

    public void SetLabelLife(float time)
    {
        GameObject.Destroy(gameObject, time);
    }
}

public class FloatLabelParam
{
    public int hitTypes;
    public int deltaValue;
    public float existTime;
    public int stepIndex;
    public int colorType;
}
