using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelDefinition : ScriptableObject, IEnumerable<PlaceDefinition>, IEnumerable
{
	public const string ROOT_SCENE_NAME = "Tour";

	public const string TITLE_SCENE_NAME = "A00_TitleScreen";

	public const string RELOAD_SCENE_NAME = "ReloadScreen";

	public const string DEMO_SCENE_NAME = "DemoScreen";

	public PlaceDefinition[] abbayePlaces;

	public PlaceDefinition[] fortPlaces;

	public PlaceDefinition[] jardinPlaces;

	public PlaceDefinition[] fabriquePlaces;

	public PlaceDefinition[] exilPlaces;

	public PlaceDefinition[] simulationPlaces;

	public LevelColors abbayeColors;

	public LevelColors frontiereColors;

	public LevelColors fortColors;

	public LevelColors labyrintheColors;

	public LevelColors galeiesColors;

	public LevelColors jardinColors;

	public LevelColors fabriqueColors;

	public LevelColors exilColors;

	public LevelColors sommetDarkColors;

	public LevelColors sommetLightColors;

	public LevelColors simulation1Colors;

	public LevelColors simulation2Colors;

	public LevelColors simulation3Colors;

	public PlaceDefinition GetPlaceDefinition(PlaceId placeId)
	{
		return GetPlaceDefinition(placeId.level, placeId.id);
	}

	public PlaceDefinition GetPlaceDefinition(LevelType levelType, int placeId)
	{
		PlaceDefinition[] array;
		switch (levelType)
		{
			case LevelType.FORT:
				array = fortPlaces;
				break;
			case LevelType.JARDIN:
				array = jardinPlaces;
				break;
			case LevelType.FABRIQUE:
				array = fabriquePlaces;
				break;
			case LevelType.EXIL:
				array = exilPlaces;
				break;
			case LevelType.SIMULATION:
				array = simulationPlaces;
				break;
			default:
				array = abbayePlaces;
				break;
		}
		return array[Mathf.Clamp(placeId, 0, array.Length - 1)];
	}

	public IEnumerator<PlaceDefinition> GetEnumerator()
	{
		PlaceDefinition[] array = abbayePlaces;
		foreach (PlaceDefinition place in array)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
		array = fortPlaces;
		foreach (PlaceDefinition place2 in array)
		{
			if (place2 != null && !place2.sceneName.Equals(""))
			{
				yield return place2;
			}
		}
		array = jardinPlaces;
		foreach (PlaceDefinition place3 in array)
		{
			if (place3 != null && !place3.sceneName.Equals(""))
			{
				yield return place3;
			}
		}
		array = fabriquePlaces;
		foreach (PlaceDefinition place4 in array)
		{
			if (place4 != null && !place4.sceneName.Equals(""))
			{
				yield return place4;
			}
		}
		array = exilPlaces;
		foreach (PlaceDefinition place5 in array)
		{
			if (place5 != null && !place5.sceneName.Equals(""))
			{
				yield return place5;
			}
		}
		array = simulationPlaces;
		foreach (PlaceDefinition place6 in array)
		{
			if (place6 != null && !place6.sceneName.Equals(""))
			{
				yield return place6;
			}
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public LevelColors GetPlaceColors(LevelColorType levelColorType)
	{
		switch (levelColorType)
		{
			case LevelColorType.FRONTIERE:
				return frontiereColors;
			case LevelColorType.FORT:
				return fortColors;
			case LevelColorType.JARDIN:
				return jardinColors;
			case LevelColorType.LABYRINTHE:
				return labyrintheColors;
			case LevelColorType.GALERIES:
				return galeiesColors;
			case LevelColorType.FABRIQUE:
				return fabriqueColors;
			case LevelColorType.EXIL:
				return exilColors;
			case LevelColorType.SOMMET_DARK:
				return sommetDarkColors;
			case LevelColorType.SOMMET_LIGHT:
				return sommetLightColors;
			case LevelColorType.SIMULATION_1:
				return simulation1Colors;
			case LevelColorType.SIMULATION_2:
				return simulation2Colors;
			case LevelColorType.SIMULATION_3:
				return simulation3Colors;
			default:
				return abbayeColors;
		}
	}

	public LevelColors GetPlaceColors(Place place)
	{
		return GetPlaceColors(place.levelColorType);
	}

	public PlaceId SearchPlaceId(Place place)
	{
		for (int i = 0; i < abbayePlaces.Length; i++)
		{
			PlaceDefinition placeDefinition = abbayePlaces[i];
			if (placeDefinition != null && placeDefinition.IsSamePlace(place))
			{
				return new PlaceId(LevelType.ABBAYE, i);
			}
		}
		for (int j = 0; j < fortPlaces.Length; j++)
		{
			PlaceDefinition placeDefinition2 = fortPlaces[j];
			if (placeDefinition2 != null && placeDefinition2.IsSamePlace(place))
			{
				return new PlaceId(LevelType.FORT, j);
			}
		}
		for (int k = 0; k < jardinPlaces.Length; k++)
		{
			PlaceDefinition placeDefinition3 = jardinPlaces[k];
			if (placeDefinition3 != null && placeDefinition3.IsSamePlace(place))
			{
				return new PlaceId(LevelType.JARDIN, k);
			}
		}
		for (int l = 0; l < fabriquePlaces.Length; l++)
		{
			PlaceDefinition placeDefinition4 = fabriquePlaces[l];
			if (placeDefinition4 != null && placeDefinition4.IsSamePlace(place))
			{
				return new PlaceId(LevelType.FABRIQUE, l);
			}
		}
		for (int m = 0; m < exilPlaces.Length; m++)
		{
			PlaceDefinition placeDefinition5 = exilPlaces[m];
			if (placeDefinition5 != null && placeDefinition5.IsSamePlace(place))
			{
				return new PlaceId(LevelType.EXIL, m);
			}
		}
		for (int n = 0; n < simulationPlaces.Length; n++)
		{
			PlaceDefinition placeDefinition6 = simulationPlaces[n];
			if (placeDefinition6 != null && placeDefinition6.IsSamePlace(place))
			{
				return new PlaceId(LevelType.SIMULATION, n);
			}
		}
		return new PlaceId(LevelType.ABBAYE, 0);
	}
}
