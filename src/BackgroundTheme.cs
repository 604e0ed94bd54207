/*
 * Asset that holds one colour for each background layer, from sky to foreground trees, plus a
 * shape material, so a whole theme can be swapped as one asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Background Theme", menuName = "Fiesta/BackgroundTheme")]
public class BackgroundTheme : ScriptableObject
{
    public Color backgroundSkyColor;
    public Color backgroundSkyHaloColor;
    public Color cloudColor;
    public Color sunColor;
    public Color mountainsColor;

    public Color groundColor;
    public Color ground1Color;
    public Color ground2Color;
    public Color treesBackgroundColor;
    public Color treesForegroundColor;

    public Material shapeMaterial;
}
