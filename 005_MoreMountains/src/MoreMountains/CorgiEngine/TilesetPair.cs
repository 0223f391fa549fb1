/*
 * A serializable pair of SuperTilemapEditor tilesets, one stored as past and one as future,
 * editable inline as an inspector field.
 */
using System;
using CreativeSpore.SuperTilemapEditor;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class TilesetPair
    {
        public CreativeSpore.SuperTilemapEditor.Tileset TileSetPast;
        public CreativeSpore.SuperTilemapEditor.Tileset TileSetFuture;
    }
}
