/*
 * A ScriptableObject asset that holds the places of each level as six arrays and the colour sets
 * of each area as named fields. GetPlaceDefinition turns a level and an index into an entry, and
 * SearchPlaceId turns a Place back into that level and index. The enumerator and SearchPlaceId
 * walk the arrays in the same order: abbaye, fort, jardin, fabrique, exil, simulation. Enum values
 * with no case of their own fall back to the abbaye places or abbaye colours.
 */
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

	/// <summary>
	/// Any level type without its own case, ABBAYE included, selects abbayePlaces.
	/// </summary>
	public PlaceDefinition GetPlaceDefinition(LevelType levelType, int placeId)
	{
		PlaceDefinition[] places;
		switch (levelType)
		{
			case LevelType.FORT:
				places = fortPlaces;
				break;
			case LevelType.JARDIN:
				places = jardinPlaces;
				break;
			case LevelType.FABRIQUE:
				places = fabriquePlaces;
				break;
			case LevelType.EXIL:
				places = exilPlaces;
				break;
			case LevelType.SIMULATION:
				places = simulationPlaces;
				break;
			default:
				places = abbayePlaces;
				break;
		}
		// The index is clamped instead of checked. With 5 entries, an id of 7 gives index 4 and an
		// id of -2 gives index 0. An empty array still throws, because no index is valid. A null
		// slot is returned as null.
		return places[Mathf.Clamp(placeId, 0, places.Length - 1)];
	}

	/// <summary>
	/// A lazy iterator that yields entries only as the caller advances. It skips null slots and
	/// entries whose scene name is empty, so its positions do not match array indices.
	/// </summary>
	public IEnumerator<PlaceDefinition> GetEnumerator()
	{
		foreach (PlaceDefinition place in abbayePlaces)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
		foreach (PlaceDefinition place in fortPlaces)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
		foreach (PlaceDefinition place in jardinPlaces)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
		foreach (PlaceDefinition place in fabriquePlaces)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
		foreach (PlaceDefinition place in exilPlaces)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
		foreach (PlaceDefinition place in simulationPlaces)
		{
			if (place != null && !place.sceneName.Equals(""))
			{
				yield return place;
			}
		}
	}

	/// <summary>
	/// The non-generic form reuses the generic iterator, so both apply the same filtering.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Any colour type without a case here returns abbayeColors.
	/// </summary>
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

	/// <summary>
	/// Uses the colour type stored on the Place, not the level its definition sits in.
	/// </summary>
	public LevelColors GetPlaceColors(Place place)
	{
		return GetPlaceColors(place.levelColorType);
	}

	/// <summary>
	/// Scans the arrays in the same order as the enumerator and returns the first entry that
	/// IsSamePlace accepts. A place listed in two arrays therefore resolves to the earlier array.
	/// The index counts null slots and entries with an empty scene name, so passing the result to
	/// GetPlaceDefinition returns the same entry.
	/// </summary>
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
			PlaceDefinition placeDefinition = fortPlaces[j];
			if (placeDefinition != null && placeDefinition.IsSamePlace(place))
			{
				return new PlaceId(LevelType.FORT, j);
			}
		}
		for (int k = 0; k < jardinPlaces.Length; k++)
		{
			PlaceDefinition placeDefinition = jardinPlaces[k];
			if (placeDefinition != null && placeDefinition.IsSamePlace(place))
			{
				return new PlaceId(LevelType.JARDIN, k);
			}
		}
		for (int l = 0; l < fabriquePlaces.Length; l++)
		{
			PlaceDefinition placeDefinition = fabriquePlaces[l];
			if (placeDefinition != null && placeDefinition.IsSamePlace(place))
			{
				return new PlaceId(LevelType.FABRIQUE, l);
			}
		}
		for (int m = 0; m < exilPlaces.Length; m++)
		{
			PlaceDefinition placeDefinition = exilPlaces[m];
			if (placeDefinition != null && placeDefinition.IsSamePlace(place))
			{
				return new PlaceId(LevelType.EXIL, m);
			}
		}
		for (int n = 0; n < simulationPlaces.Length; n++)
		{
			PlaceDefinition placeDefinition = simulationPlaces[n];
			if (placeDefinition != null && placeDefinition.IsSamePlace(place))
			{
				return new PlaceId(LevelType.SIMULATION, n);
			}
		}
		// When nothing matches, the result is the same as a real match at abbaye slot 0, so
		// callers cannot tell the two apart.
		return new PlaceId(LevelType.ABBAYE, 0);
	}
}
