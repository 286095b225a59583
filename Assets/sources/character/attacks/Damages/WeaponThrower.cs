using Assets.sources.player.equipment;
using UnityEngine;

namespace Assets.sources.character.attacks.Damages
{
    /// <summary>
    /// A thrown weapon that its WeaponThrowerPool makes, throws and takes back. Its AttackTrigger
    /// deals the damage; by default any contact releases it.
    /// </summary>
    public abstract class WeaponThrower : MonoBehaviour
    {
        private WeaponThrowerPool _pool;
        protected bool _isReleased;

        internal abstract void InitObject(WeaponThrowerPool parent);

        internal abstract void Throw(Vector3 position, Vector2 force);

        protected abstract void Release();

        protected virtual void OnTriggerEnter2D(Collider2D collision)
        {
            Release();
        }

        protected void InitBasicInfo(WeaponThrowerPool parent)
        {
            _pool = parent;
        }

        protected void InitCollider()
        {
            GetComponent<Collider2D>().isTrigger = true;
        }

        /// <summary>
        /// The AttackTrigger must have _manualHolderInit set: its holder is the pool's IAttacker parent.
        /// </summary>
        protected void InitTrigger()
        {
            GetComponent<AttackTrigger>().SetHolder(_pool.GetComponentInParent<IAttacker>());
        }

        protected void ReleaseFinal()
        {
            _isReleased = true;
            gameObject.SetActive(false);
            _pool.TakeBack(this);
        }
    }
}
