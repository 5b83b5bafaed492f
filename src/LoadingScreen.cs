/*
 * Builds a red background covering the target screen at the screen center. A white, localized
 * loading caption sits slightly offset in depth from it, and both use sorting order 5.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    #region Lifecycle
    void Awake()
    {
        transform.position = Help.ScreenCenter;
        
        var backGround = gameObject.AddComponent<RectMesh>();
        backGround.SortingOrder = 5;
        backGround.Build(Help.TargetScreenSize, Palette.MainMenuRed);

        var label = new GameObject("Label").AddComponent<TextLabel>();
        label.transform.parent = transform;
        // Since both share sorting order 5, the -0.1 z offset separates the label from the
        // background in depth.
        label.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        label.SortingOrder = 5;
        label.Font = Resources.Load<Font>("Fonts/Rodchenko");
        label.FontSize = 40;
        label.Text = LangLibrary.GetText("Game.Loading");
        label.Color = Color.white;
    }
    #endregion
}
