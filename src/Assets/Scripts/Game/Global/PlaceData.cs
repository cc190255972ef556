/// <summary>
/// Saved states of one place's statefull interactives, indexed like Place.allInteractives and sized
/// from the length of the definition's interactivesNbStates; -1 marks a slot with nothing saved.
/// SavePlace copies the live states and writes -1 where an index has no interactive or ToSave is
/// false. Serialization joins the ints with the save separator. LoadData reads back as many values
/// as fit and turns unparsable ones into -1.
/// </summary>
public class PlaceData
{
    private int[] states;

    public PlaceData(PlaceDefinition placeDefinition)
    {
        states = new int[placeDefinition.interactivesNbStates.Length];
        for(int i = 0; i < states.Length; i++)
        {
            states[i] = -1;
        }
    }

    public void SavePlace(Place place)
    {
        for(int i = 0; i < states.Length; i++)
        {
            AbstractStatefullInteractive interactive = place.allInteractives.Get(i);
            states[i] = interactive != null && interactive.ToSave() ? interactive.GetState() : -1;
        }
    }

    // -1 : state never saved
    public int GetState(int index)
    {
        return index < states.Length ? states[index] : -1;
    }

    public void SetState(int index, int state)
    {
        states[index] = state;
    }

    public string GetSerializedData()
    {
        return string.Join(GameSave.SEPARATOR_C, states);
    }

    public void LoadData(string serializedData)
    {
        string[] values = serializedData.Split(GameSave.SEPARATOR_C.ToCharArray());
        for(int i = 0; i < states.Length && i < values.Length; i++)
        {
            if(!int.TryParse(values[i], out states[i]))
            {
                states[i] = -1;
            }
        }
    }
}
