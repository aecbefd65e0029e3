/*
 * Holds the names of Unity tags as constants; each must match a tag defined in the project for tag
 * comparisons to succeed.
 */
using UnityEngine;

public class GameConst : MonoBehaviour
{

    public const string tagMainCamera = "MainCamera";
    public const string tagGear = "Gear";
    public const string tagRack = "Rack";
    public const string tagMoveKey = "MoveKey";
    public const string tagLightLine = "LightLine";


    public const string tagRackMoveSoundObj = "RackMoveSound";
    public const string tagWinOrFailSoundObj = "WinOrFailSound";

}
