/*
 * Grid cell record. Row, column, scene object and color are fixed at construction, and IsActive is
 * the only field that can change afterwards.
 */
using UnityEngine;

public class Waypoint
{
	private int _row;
	private int _column;
	private GameObject _gameObject;
	private bool _isActive;
	private Color _color;

	public Waypoint (int row, int column, GameObject gameObject, bool state, Color color)
	{
		_row = row;
		_column = column;
		_gameObject = gameObject;
		_isActive = state;
		_color = color;
	}

	public int Row
	{
		get { return _row; }
	}

	public int Column
	{
		get { return _column; }
	}

	public GameObject WaypointGameobject
	{
		get { return _gameObject; }
	}

	public bool IsActive
	{
		set { _isActive = value; }
		get { return _isActive; }
	}

	public Color GetColor
	{
		get { return _color; }
	}
}
