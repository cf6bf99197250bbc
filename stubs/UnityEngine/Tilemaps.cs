// Stand-in for the Unity engine's UnityEngine.Tilemaps: the tile types a scripted tile overrides.
// Not Unity itself.
namespace UnityEngine.Tilemaps
{
    public struct TileData
    {
        public Sprite sprite;
        public Color color;
        public GameObject gameObject;
    }

    public class TileBase : ScriptableObject
    {
        public virtual void RefreshTile(Vector3Int position, ITilemap tilemap) { tilemap.RefreshTile(position); }
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
    }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
            tileData.color = color;
        }
    }

    public class ITilemap
    {
        readonly System.Collections.Generic.Dictionary<Vector3Int, TileBase> tiles = new System.Collections.Generic.Dictionary<Vector3Int, TileBase>();
        public readonly System.Collections.Generic.List<Vector3Int> refreshed = new System.Collections.Generic.List<Vector3Int>();
        public void SetTile(Vector3Int position, TileBase tile) { tiles[position] = tile; }
        public T GetTile<T>(Vector3Int position) where T : TileBase { return GetTile(position) as T; }
        public TileBase GetTile(Vector3Int position) { return tiles.TryGetValue(position, out var t) ? t : null; }
        /// <summary>
        /// Here RefreshTile only appends the position to refreshed and redraws nothing, unlike
        /// Unity, where it makes the tilemap refresh that tile.
        /// </summary>
        public void RefreshTile(Vector3Int position) { refreshed.Add(position); }
    }
}
