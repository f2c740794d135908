using UnityEngine;

namespace DLCV2
{
    /// <summary>The map's place in the world: a tile (x, y) sits at world (x, y) times the cell size; and the physics layers clicks test.</summary>
    public static class MapUtils
    {
        /// <summary>What a click lands on.</summary>
        public enum ClickTarget { Map, OutOfMap, CapitalNode, Effect, UnionDeclaration }

        public const float cellSize = 1f;

        public const int mapLayerIndex = 8, hoverLayerIndex = 9, capitalNodeLayerIndex = 10, effectLayerIndex = 11, unionDeclarationLayerIndex = 12;
        public const int mapLayer = 1 << mapLayerIndex;
        public const int capitalNodeLayer = 1 << capitalNodeLayerIndex;
        public const int effectLayer = 1 << effectLayerIndex;
        public const int unionDeclarationLayer = 1 << unionDeclarationLayerIndex;
        /// <summary>Everything a click on the map can hit.</summary>
        public const int possibleLayers = mapLayer | capitalNodeLayer | effectLayer | unionDeclarationLayer;

        public static Vector3 ConvertMapSquareToWorld(int x, int y) => new Vector3(x * cellSize, y * cellSize, 0f);

        /// <summary>The world centre of the tile under a screen point, or zero when no tile is there.</summary>
        public static Vector3 GetNearestTileWithSlices(Vector2 screenPosition)
        {
            LandTile tile = Map.instance.GetTileAt(Camera.main.ScreenToWorldPoint(screenPosition));
            return tile == null ? Vector3.zero : ConvertMapSquareToWorld(tile.x, tile.y);
        }
    }
}
