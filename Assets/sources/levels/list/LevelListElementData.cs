/*
 * Shows one level entry in a scroll list; setting Data rebuilds the entry's text from the level's
 * cleared points before storing the model.
 */
using Assets.sources.levels.mission;
using Assets.sources.ui;
using Assets.sources.ui.scroll;
using System.Text;
using UnityEngine;

namespace Assets.sources.levels.list
{
    public class LevelListElementData : MonoBehaviour, IInputScrollElementData<LevelModel>
    {
        public LevelModel Data
        {
            get => _data;
            set
            {
                UpdateClearStatus(value);
                _data = value;
            }
        }
        public string Name => Data.Name;
        [SerializeField] TextUpdater _levels;
        private LevelModel _data;

        private void UpdateClearStatus(LevelModel value)
        {
            // A null level leaves the previous text in place.
            if (value == null)
            {
                return;
            }

            var points = value.GetClearedPoints();
            StringBuilder sb = new StringBuilder();
            // Cleared points get bold tags and uncleared ones grey colour tags, so with A cleared
            // and B not the text is "<b>A</b><color=#a0a0a0>B</color>".
            foreach (var i in points)
            {
                if (i.Cleared)
                {
                    sb.Append("<b>");
                }
                else
                {
                    sb.Append("<color=#a0a0a0>");
                }

                sb.Append(i.Name);
                if (i.Cleared)
                {
                    sb.Append("</b>");
                }
                else
                {
                    sb.Append("</color>");
                }
            }

            _levels.SetText(sb.ToString());
        }
    }
}
