/*
 * Register maps resource paths to builder functions on the Resources class used here, so later
 * loads of the tile and special-effect prefabs return objects built in code. Build assembles the
 * board panel and fills the fields of GKSBOARDSTATE. Register must run before Build loads
 * "Prefabs/Tile", and before UITileSpecialEffectManager instantiates "Prefabs/TileSpecialEffect".
 */
using UnityEngine;
using UnityEngine.UI;

namespace BOARD
{
    /// <summary>
    /// The board with its containers and tile sounds, and the tile and power-tile overlay views.
    /// </summary>
    public static class BoardView
    {
        public static void Register()
        {
            Resources.Register("Prefabs/Tile", BuildTile);
            Resources.Register("Prefabs/TileSpecialEffect", () => Views.Child<Image>(null, "TileSpecialEffect").gameObject);
        }

        public static GKSBOARDSTATE Build(Transform parent)
        {
            RectTransform root = Views.Child<RectTransform>(parent, "BoardPanel");
            GKSBOARDSTATE board = root.gameObject.AddComponent<GKSBOARDSTATE>();
            board.tile_audio = new AudioClip[4];
            // Four clips, loaded from "Audio/tile0" through "Audio/tile3".
            for (int i = 0; i < board.tile_audio.Length; i++)
                board.tile_audio[i] = Resources.Load<AudioClip>("Audio/tile" + i);
            board.tile_prefab = Resources.Load<TELROZOTile>("Prefabs/Tile");
            board.tile_container = Views.Child<RectTransform>(root, "Tiles");
            board.clue = Views.Child<Image>(root, "Clue").gameObject;
            // The clue image starts hidden.
            board.clue.SetActive(false);
            return board;
        }

        /// <summary>
        /// Builds one tile: an image root with overlay, fire, speed line and highlight children.
        /// All the children start hidden, so a new tile shows only its image.
        /// </summary>
        static GameObject BuildTile()
        {
            Image image = Views.Child<Image>(null, "Tile");
            GameObject go = image.gameObject;
            TELROZOTile tile = go.AddComponent<TELROZOTile>();
            tile.image = image;
            tile.overlay = Views.Child<Image>(go.transform, "Overlay");
            tile.fire_tile = Views.Child<UIFireTile>(go.transform, "Fire");
            tile.speed_line = Views.Child<Image>(go.transform, "SpeedLine").transform;
            tile.animator = go.AddComponent<Animator>();

            TELROZOTileWhiteTileDispute white_tile = go.AddComponent<TELROZOTileWhiteTileDispute>();
            white_tile.highlight = Views.Child<Image>(go.transform, "Highlight").transform;

            tile.overlay.gameObject.SetActive(false);
            tile.fire_tile.gameObject.SetActive(false);
            tile.speed_line.gameObject.SetActive(false);
            white_tile.highlight.gameObject.SetActive(false);
            return go;
        }
    }
}
