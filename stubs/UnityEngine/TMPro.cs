// Stand-in for TextMeshPro's text component (package com.unity.textmeshpro, TMPro): just what the game's scripts call.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        [SerializeField] private string _text;
        [SerializeField] private Material _fontMaterial;

        public string text
        {
            get => _text;
            set
            {
                _text = value;
                Host.Log($"{name} text: {value?.Replace("\n", "\\n")}");
            }
        }

        public Material fontMaterial { get => _fontMaterial; set => _fontMaterial = value; }
    }
}
