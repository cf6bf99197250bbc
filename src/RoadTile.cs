/*
 * A custom Tilemap tile that picks its road sprite from which of its four side neighbours hold
 * this same tile asset. RefreshTile re-runs the 3x3 block around a changed cell, so neighbours
 * re-pick their sprites. GetTileData then encodes the eight surrounding cells as an R/E string and
 * maps the side pattern to a sprite index.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class RoadTile : Tile {
    [SerializeField] private Sprite[] roadSprites;
    [SerializeField] private Sprite preview;

    public override void RefreshTile(Vector3Int position, ITilemap tileMap) {
        // The centre cell is included. After an erase the centre no longer holds this tile, so
        // only the road neighbours are refreshed.
        for (int yd = -1; yd <= 1; yd++)
            for (int xd = -1; xd <= 1; xd++) {
                Vector3Int nearPos = new Vector3Int(position.x + xd, position.y + yd, position.z);
                if (HasRoad(tileMap, nearPos))
                    tileMap.RefreshTile(nearPos);
            }
    }

    public override void GetTileData(Vector3Int position, ITilemap tileMap, ref TileData tileData) {
        string surroundTiles = string.Empty;

        // With x in the outer loop and the centre skipped, the string order is
        // (-1,-1),(-1,0),(-1,1),(0,-1),(0,1),(1,-1),(1,0),(1,1). Index 1 is left, 3 is below, 4 is
        // above and 6 is right; the diagonals at 0, 2, 5 and 7 are ignored.
        for (int xd = -1; xd <= 1; xd++)
            for (int yd = -1; yd <= 1; yd++) {
                if (xd == 0 && yd == 0)
                    continue;
                Vector3Int nearPos = new Vector3Int(position.x + xd, position.y + yd, position.z);
                if (HasRoad(tileMap, nearPos))
                    surroundTiles += 'R';
                else
                    surroundTiles += 'E';
            }

        // The fourteen rules below cover every side pattern except all empty and all road, which
        // both keep index 14. So roadSprites needs at least fifteen entries.
        tileData.sprite = roadSprites[14];

        if (surroundTiles[1] == 'R' && surroundTiles[3] == 'E' && surroundTiles[4] == 'E' && surroundTiles[6] == 'E')
            tileData.sprite = roadSprites[1];
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'E' && surroundTiles[4] == 'E' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[0];
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'R' && surroundTiles[4] == 'E' && surroundTiles[6] == 'E')
            tileData.sprite = roadSprites[2];
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'E' && surroundTiles[4] == 'R' && surroundTiles[6] == 'E')
            tileData.sprite = roadSprites[3];
        else if (surroundTiles[1] == 'R' && surroundTiles[3] == 'E' && surroundTiles[4] == 'E' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[4];
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'R' && surroundTiles[4] == 'R' && surroundTiles[6] == 'E')
            tileData.sprite = roadSprites[5];
        else if (surroundTiles[1] == 'R' && surroundTiles[3] == 'E' && surroundTiles[4] == 'R' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[7];
        else if (surroundTiles[1] == 'R' && surroundTiles[3] == 'R' && surroundTiles[4] == 'E' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[8];  
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'R' && surroundTiles[4] == 'R' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[6];
        else if (surroundTiles[1] == 'R' && surroundTiles[3] == 'R' && surroundTiles[4] == 'R' && surroundTiles[6] == 'E')
            tileData.sprite = roadSprites[9];
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'E' && surroundTiles[4] == 'R' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[11];
        else if (surroundTiles[1] == 'R' && surroundTiles[3] == 'E' && surroundTiles[4] == 'R' && surroundTiles[6] == 'E')
            tileData.sprite = roadSprites[13];
        else if (surroundTiles[1] == 'R' && surroundTiles[3] == 'R' && surroundTiles[4] == 'E' && surroundTiles[6] =='E')
            tileData.sprite = roadSprites[12];
        else if (surroundTiles[1] == 'E' && surroundTiles[3] == 'R' && surroundTiles[4] == 'E' && surroundTiles[6] == 'R')
            tileData.sprite = roadSprites[10];
    }

    private bool HasRoad(ITilemap tilemap, Vector3Int position) {
        // The check is against this exact tile asset, so a different RoadTile asset next door
        // counts as empty.
        return (tilemap.GetTile(position) == this);
    }
}
