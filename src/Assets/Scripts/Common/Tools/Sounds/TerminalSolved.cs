using System;

[Serializable]
public class TerminalSolved
{
    public TerminalDefinition terminalDef;

    // 1 once the link of the terminal is solved
    public int GetState()
    {
        return terminalDef.IsEnd() ? 1 : 0;
    }
}
