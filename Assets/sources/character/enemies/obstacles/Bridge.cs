/*
 * Component whose Start and Update are empty, so it adds no behaviour of its own.
 */
using UnityEngine;

namespace Assets.sources.character.enemies.obstacles {
    public class Bridge : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        
    }
}
}
