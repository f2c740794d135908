/*
 * Builds random flags: a random base color is applied to a random flag base, which is then
 * recolored with a random scheme and icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagGenerator : MySingleton<FlagGenerator>
{
    [SerializeField] public List<Sprite> flagBases;
    [SerializeField] public List<Sprite> icons;
    [SerializeField] public List<SO_ColorScheme> colorSchemes;
    [SerializeField] public List<Color> colorBases;
    [SerializeField] public Texture2D JokuPelleFlag;

    public Texture2D GetRandomFlag()
    {
        // Random.Range on ints excludes the max, so each pick is a valid index only while its list
        // is non-empty.
        return colorBases[Random.Range(0, colorBases.Count)].TextureFromSprite(flagBases[Random.Range(0, flagBases.Count)]).ManipulateImage(colorSchemes[Random.Range(0, colorSchemes.Count)], icons[Random.Range(0, icons.Count)]);
    }

    public Texture2D GetJokuPelleFlag()
    {
        return JokuPelleFlag;
    }
}
