using System.Text.RegularExpressions;

namespace Assets.sources.@global.utils
{
    public static class InputKeyStringPipeline
    {
        /// <summary>
        /// Replaces each {Action} token with its action's binding name, from the UI map when isUI is
        /// set and from the Drum map otherwise: "Hit {Pata}" gives "Hit A". Other tokens stay.
        /// </summary>
        public static string ReplaceToKeyName(string text, bool isUI)
        {
            var map = isUI ? "UI" : "Drum";
            return Regex.Replace(text, @"\{(\w+)\}", match =>
                GlobalInput.TryGetActionBindingName($"{map}/{match.Groups[1].Value}", out var bindingName) ? bindingName : match.Value);
        }
    }
}
