/*
 * Base scene transition with no animation: AnimateTranslation destroys OldScene, clears
 * SceneLoading and sets OperationCompete.
 */
using UnityEngine;

public class SceneTranslator
{
    public AsyncOperation SceneLoading;
    public GameObject OldScene;
    public GameObject NewScene;
    public bool OperationCompete;
    public SceneTranslator() { }
    
    public virtual void AnimateTranslation()
    {
        Object.Destroy(OldScene);
        SceneLoading = null;
        OperationCompete = true;
    }
}
