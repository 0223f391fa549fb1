// Stand-in for Super Tilemap Editor (CreativeSpore.SuperTilemapEditor): tilemaps keep their tint, visibility and tileset, and every cell is empty (the scene's tile data is missing); tiles carry parameters. Nothing is drawn or given colliders.
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
	public enum eColliderType
	{
		None,
		_2D,
		_3D
	}

	public class Parameter
	{
		public string name;
		public int intValue;

		public int GetAsInt() { return intValue; }
	}

	public class ParameterContainer
	{
		public List<Parameter> ParameterList = new List<Parameter>();

		public Parameter FindParam(string name)
		{
			return ParameterList.Find(p => p.name == name);
		}
	}

	public class Tile
	{
		public ParameterContainer paramContainer = new ParameterContainer();
	}

	public class Tileset : ScriptableObject
	{
		/// <summary>The low 16 bits of a tile data value are the tile id.</summary>
		public const uint k_TileDataMask_TileId = 0x0000FFFF;
		public const uint k_TileData_Empty = 0xFFFFFFFF;

		public List<Tile> Tiles = new List<Tile>();

		public Tile GetTile(uint tileId)
		{
			return tileId < Tiles.Count ? Tiles[(int)tileId] : null;
		}
	}

	public class STETilemap : MonoBehaviour
	{
		public Tileset Tileset;
		public Vector2 CellSize = Vector2.one;
		public bool IsVisible = true;
		public int OrderInLayer;
		public Color TintColor = Color.white;
		public eColliderType ColliderType = eColliderType.None;

		/// <summary>The cell's tile data: Tileset.k_TileData_Empty (uint.MaxValue), as every cell is empty.</summary>
		public uint GetTileData(int gridX, int gridY)
		{
			return Tileset.k_TileData_Empty;
		}
	}

	public class TilemapChunk : MonoBehaviour
	{
	}

	public class TilemapGroup : MonoBehaviour
	{
		/// <summary>The tilemaps among this object's children, in order.</summary>
		public List<STETilemap> Tilemaps
		{
			get { return new List<STETilemap>(GetComponentsInChildren<STETilemap>(true)); }
		}
	}

	public static class TilemapUtils
	{
		/// <summary>Column of a point given in the tilemap's local space.</summary>
		public static int GetGridX(STETilemap tilemap, Vector2 locPosition)
		{
			return Mathf.FloorToInt((locPosition.x + Vector2.kEpsilon) / tilemap.CellSize.x);
		}

		public static int GetGridY(STETilemap tilemap, Vector2 locPosition)
		{
			return Mathf.FloorToInt((locPosition.y + Vector2.kEpsilon) / tilemap.CellSize.y);
		}

		/// <summary>The parameters of the tile the data names, or null (empty cell, no tileset or unknown tile).</summary>
		public static ParameterContainer GetParamsFromTileData(STETilemap tilemap, uint tileData)
		{
			if (tileData == Tileset.k_TileData_Empty || tilemap.Tileset == null)
			{
				return null;
			}
			Tile tile = tilemap.Tileset.GetTile(tileData & Tileset.k_TileDataMask_TileId);
			return tile != null ? tile.paramContainer : null;
		}
	}
}
