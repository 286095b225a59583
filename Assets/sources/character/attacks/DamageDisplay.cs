using TMPro;
using UnityEngine;

namespace Assets.sources.character.attacks
{
    /// <summary>
    /// Shows each damage number as a copy of the text template at the hit point: yellow for the
    /// player's hits, red for the others, with a "!" for a full hit.
    /// </summary>
    public class DamageDisplay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _template;
        [SerializeField] private float _lifetime = 1;

        private static DamageDisplay _current;

        private void Awake()
        {
            _current = this;
        }

        public static void DisplayDamage(int damage, AttackDisplayModel model)
        {
            var text = Instantiate(_current._template, _current.transform);
            text.transform.position = model.Point;
            var colour = model.IsPlayer ? "yellow" : "red";
            var mark = model.IsFullHit ? "!" : "";
            text.text = $"<color={colour}>{damage}{mark}</color>";
            text.gameObject.SetActive(true);
            Destroy(text.gameObject, _current._lifetime);
        }
    }
}
