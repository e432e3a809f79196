using UnityEngine;
using UnityEngine.UI;

// Fades in and out all the images and texts under it (in real time: the tutorial pauses the game)
public class UIFaderGroup : MonoBehaviour
{
	private Image[] images;
	private Text[] texts;
	private float[] imageAlphas;
	private float[] textAlphas;
	private float alpha = 1f;

	void Awake()
	{
		// each graphic keeps its own alpha as the full one
		images = GetComponentsInChildren<Image>(true);
		imageAlphas = new float[images.Length];
		for (int i = 0; i < images.Length; i++) {
			imageAlphas[i] = images[i].color.a;
		}

		texts = GetComponentsInChildren<Text>(true);
		textAlphas = new float[texts.Length];
		for (int i = 0; i < texts.Length; i++) {
			textAlphas[i] = texts[i].color.a;
		}
	}

	public void Fade(bool fadeIn, float time)
	{
		float from = fadeIn ? 0f : alpha;
		float to = fadeIn ? 1f : 0f;

		LeanTween.cancel(gameObject);
		if (time <= 0) {
			SetAlpha(to);
			return;
		}

		SetAlpha(from);
		LeanTween.value(gameObject, SetAlpha, from, to, time).setIgnoreTimeScale(true);
	}

	private void SetAlpha(float a)
	{
		alpha = a;
		Color c;
		for (int i = 0; i < images.Length; i++) {
			c = images[i].color;
			c.a = imageAlphas[i] * a;
			images[i].color = c;
		}
		for (int i = 0; i < texts.Length; i++) {
			c = texts[i].color;
			c.a = textAlphas[i] * a;
			texts[i].color = c;
		}
	}

	// Called with Invoke once it has faded out
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
