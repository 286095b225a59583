// Stand-in for RuleTile and RuleOverrideTile (UnityEngine.Tilemaps / package 2D Tilemap Extras): just what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class RuleTile : TileBase
    {
        public Sprite m_DefaultSprite;
        public List<TilingRule> m_TilingRules = new List<TilingRule>();

        [Serializable]
        public class TilingRule
        {
            public Sprite[] m_Sprites = new Sprite[1];
            public List<int> m_Neighbors = new List<int>();
            public List<Vector3Int> m_NeighborPositions = new List<Vector3Int>
            {
                new Vector3Int(-1, 1, 0), new Vector3Int(0, 1, 0), new Vector3Int(1, 1, 0),
                new Vector3Int(-1, 0, 0), new Vector3Int(1, 0, 0),
                new Vector3Int(-1, -1, 0), new Vector3Int(0, -1, 0), new Vector3Int(1, -1, 0),
            };

            public class Neighbor
            {
                public const int This = 1;
                public const int NotThis = 2;
            }
        }

        public virtual bool RuleMatch(int neighbor, TileBase other)
        {
            if (other is RuleOverrideTile overrideTile)
                other = overrideTile.m_InstanceTile;

            switch (neighbor)
            {
                case TilingRule.Neighbor.This: return other == this;
                case TilingRule.Neighbor.NotThis: return other != this;
            }
            return true;
        }

        /// <summary>
        /// Unity also applies each rule's rotation or mirroring, its Random or Animation output and
        /// the collider type; this stub takes the first sprite of the first rule whose neighbours
        /// match, unrotated.
        /// </summary>
        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = m_DefaultSprite;
            foreach (var rule in m_TilingRules)
            {
                if (Matches(rule, position, tilemap))
                {
                    tileData.sprite = rule.m_Sprites[0];
                    return;
                }
            }
        }

        private bool Matches(TilingRule rule, Vector3Int position, ITilemap tilemap)
        {
            for (int i = 0; i < Math.Min(rule.m_Neighbors.Count, rule.m_NeighborPositions.Count); i++)
            {
                if (!RuleMatch(rule.m_Neighbors[i], tilemap.GetTile(position + rule.m_NeighborPositions[i])))
                    return false;
            }
            return true;
        }
    }

    // The instance tile is the overridden rule tile itself: sprite overrides are not kept.
    public class RuleOverrideTile : TileBase
    {
        public RuleTile m_Tile;

        public RuleTile m_InstanceTile => m_Tile;

        public override bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go)
        {
            return m_Tile == null || m_Tile.StartUp(position, tilemap, go);
        }

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            if (m_Tile != null)
                m_Tile.GetTileData(position, tilemap, ref tileData);
        }
    }
}
