/*
 * Maps each UI type to a fixed panel depth: start menu 1, game menu 2, scene 3, loading 99, and
 * any other type 0.
 */
using UnityEngine;

public class UIPanelDepthManager
{
	public static int GetDepthByType(EnumType.UIType type)
	{
		switch (type)
		{
		case EnumType.UIType.GameStartMenuUI:
			return 1;
		case EnumType.UIType.GameMenuUI:
			return 2;
		case EnumType.UIType.SenceUI:
			return 3;
		case EnumType.UIType.Loading:
			return 99;
		}
		return 0;
	}
}
