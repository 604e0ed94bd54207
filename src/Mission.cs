/*
 * Describes one mission asset: its scene name doubles as its Id, and SceneName falls back to the
 * active scene, with a warning, when none is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "Mission", menuName = "Fiesta/Mission")]
public class Mission : ScriptableObject {

    [SerializeField, HideInInspector]
    string sceneName;

    public string displayName;
    public Type type;
    public int experiencePerStar;

    /// <summary>
    /// Not serialized; MissionList assigns it from the mission's index.
    /// </summary>
    [System.NonSerialized] public int order;
    public string Id { get { return sceneName; } }

    public string SceneName {
        get {
            if (string.IsNullOrEmpty(sceneName)) {
                Debug.LogWarning("TEST MISSION");
                return SceneManager.GetActiveScene().name;
            }

            return sceneName;
        }
    }

    public enum Type {
        Rope,
        Boot
    }
}
