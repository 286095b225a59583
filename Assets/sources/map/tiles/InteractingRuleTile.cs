/*
 * A rule tile whose placement registers the cell with a WeakTileLoader on the same tilemap, so it
 * can be stepped on. Its neighbour rules treat every non-empty cell as matching, not only cells
 * holding this tile.
 */
using PataRoad.Core.Rhythm;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Assets.sources.map.tiles
{
    [CreateAssetMenu]
    public class InteractingRuleTile : RuleTile
    {
        public override bool StartUp(Vector3Int position, ITilemap tilemap, GameObject instantiatedGameObject)
        {
            // StartUp runs for each placed cell, and AddPosition ignores duplicates, so repeated
            // start-ups register a cell once.
            var tileLoader = tilemap.GetComponent<WeakTileLoader>();
            if(tileLoader != null)
                tileLoader.AddPosition(position);
                    
            return base.StartUp(position, tilemap, instantiatedGameObject);
        }
        
        public override bool RuleMatch(int neighbor, TileBase other)
        {
            // An override tile is replaced by its instance tile before the test, so the check
            // looks at the tile the override wraps.
            if (other is RuleOverrideTile)
                other = (other as RuleOverrideTile).m_InstanceTile;

            switch (neighbor)
            {
                case TilingRule.Neighbor.This: return other != null;
                case TilingRule.Neighbor.NotThis: return other == null;
            }
            
            // Neighbour rules other than This and NotThis always match.
            return true;
        }
    }
}
