using UnityEngine;

/// <summary>
/// Tags a scene so LoadScene can skip loading when the tag is present.
/// </summary>
public class SceneTag : MonoBehaviour {

	public string sceneTag;
}
