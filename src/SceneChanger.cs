/*
 * Each method replaces the current scene with the scene at a fixed build index; Back loads index
 * 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public void TestScene()
    {
        SceneManager.LoadScene(1);
    }
    public void SimpleLevel()
    {
        SceneManager.LoadScene(2);
    }
    public void KeyBindings()
    {
        SceneManager.LoadScene(3);
    }
    public void Back()
    {
        SceneManager.LoadScene(0);
    }
}
