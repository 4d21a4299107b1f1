/*
 * On a button click, or on Escape when backByEsc is set and all windows are closed, records this
 * object's position with ScenesManager and loads the named scene.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
    public string scene;
    public bool backByEsc = true;

    void Update()
    {
        if (backByEsc && WindowsManager.isAllWindowsClosed && Input.GetKeyDown(KeyCode.Escape))
        {
            ScenesManager.ResetLastTouchPosition();
            OnButtonClick();
        }
    }

    public void OnButtonClick()
    {
        ScenesManager.SetLastTouchPosition(transform.position);
        ScenesManager.LoadScene(scene);
    }
}
