/*
 * On the first left click, starts loading scene 1 and removes this component so the load starts
 * only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuClick : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            SceneManager.LoadSceneAsync(1);
            Destroy(this);
        }
    }
}
