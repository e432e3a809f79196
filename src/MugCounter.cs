/*
 * Writes the player's mug count into a text every frame and switches the counter icon between the
 * normal and super sprites, with the matching animator flag. PlayAnim starts the counter animation
 * unless _animPlaying is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MugCounter : MonoBehaviour
{
    public Text		mugCounterText;
	public ParticleSystem pas;

    private Player _player;
    private Animator _animator;

    /// <summary>
    /// Serialized and only read in this class, so its value comes from outside the shown code, such
    /// as the inspector.
    /// </summary>
    [SerializeField]
    private bool _animPlaying;
	[SerializeField]
	private Sprite normalSprite;
	[SerializeField]
	private Sprite superSprite;
	
    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();
        _player = FindObjectOfType<Player>();
    }
	
    void Update()
    {
        // Releasing the N key plays the particle burst.
        if( Input.GetKeyUp( KeyCode.N ) )
		{
			pas.Play();
        }
        if (_player != null)
        {
            mugCounterText.text = ("" + _player.NumMugs);
        }
    }
	
	public void PlayAnim()
	{
		if( !_animPlaying )
		    _animator.Play("mug_counter");
	}
	
	public void ToggleSuperSprite( bool toggle, bool playPS = true )
	{
		// Fetched on demand because this can be called before Start, for example from
		// HUD.SetGameHUDEnabled.
		if( _animator == null ){ _animator = GetComponent<Animator>(); }
		if( toggle )
		{
			GetComponent<Image>().sprite = superSprite;
			_animator.SetBool("IsSuperMug", true );
            _animator.Play("super_mug");
		}
		else
		{
            // Leaving super mode also resets the icon to full opacity.
            Color cc = GetComponent<Image>().color;
            cc.a = 1.0f;
            GetComponent<Image>().color = cc;
			GetComponent<Image>().sprite = normalSprite;
			_animator.SetBool("IsSuperMug", false );
		}
		// With playPS false, as HUD uses it, only the sprite and the animator flag change.
		if( playPS )
		{
			PlayAnim();
			pas.Play();	
		}
	}
}
