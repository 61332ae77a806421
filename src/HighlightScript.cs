using UnityEngine;

/// <summary>
/// The highlight shown over an item (prefab Prefabs/Highlight, parented to the item): hidden
/// until StartHighlightOnce, which shows its renderer and swells it from nothing to its own
/// size and back over one second.
/// </summary>
public class HighlightScript : MonoBehaviour
{
	public float duration = 1f;

	Renderer highlightRenderer;
	Vector3 size;
	float progress = -1f;

	void Awake()
	{
		highlightRenderer = GetComponent<Renderer>();
		size = transform.localScale;
		highlightRenderer.enabled = false;
	}

	public void StartHighlightOnce()
	{
		progress = 0f;
		highlightRenderer.enabled = true;
		transform.localScale = Vector3.zero;
	}

	void Update()
	{
		if (progress < 0f)
		{
			return;
		}
		progress += Time.deltaTime / duration;
		if (progress >= 1f)
		{
			progress = -1f;
			highlightRenderer.enabled = false;
			transform.localScale = size;
			return;
		}
		transform.localScale = size * Mathf.Sin(progress * Mathf.PI);
	}
}
