// A stand-in for TextMesh Pro's text and input field, written from what WordCrow calls; not TextMesh Pro.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        /// <summary>
        /// Text starts black in this stub, while TextMesh Pro's default text color is white.
        /// </summary>
        public Color color = new Color(0, 0, 0);

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            text = ((TextMeshProUGUI)original).text;
            color = ((TextMeshProUGUI)original).color;
        }
    }

    public class TMP_InputField : Component
    {
        public string text = "";

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            text = ((TMP_InputField)original).text;
        }
    }
}
