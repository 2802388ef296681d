/*
 * Carries a PokemonId and an essentialCount as window show parameters.
 */
using UnityEngine;
using engine.unity;
using engine.operations;
using engine.filesystem;

public class CatchResultWindowParameters : WindowShowParameters
{
    public int PokemonId;
    public int essentialCount; 

    public CatchResultWindowParameters()
    {
    }
}
