/*
 * Shows collected pickups as icons in a row of child Images, one slot per pickup type. _dict and
 * _auxArray record which slot each type owns. AddItemIcon claims the first free slot and starts a
 * coroutine: it sends the pickup flying to that slot, or places it at once for store items, and
 * hides the icon when its timer runs out. IconArrived fills the slot once the pickup lands. Each
 * hide shifts the remaining icons toward the front. The number beside an icon comes from the
 * player's shield, heart refill or helmet counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ItemIcons : MonoBehaviour
{
    /// <summary>
    /// Maps each shown pickup type to its slot index, Image and sprite.
    /// </summary>
    private Dictionary<Pickup.EPICKUP, SItemIcon> _dict;
    /// <summary>
    /// Runs parallel to _icons and records which pickup owns each slot, or NONE when the slot is
    /// free.
    /// </summary>
    private Pickup.EPICKUP[] _auxArray;
    private Image[] _icons;

    private List<Pickup.EPICKUP> _traveling;
    /// <summary>
    /// Holds one ShowItemIcon coroutine per pickup type, so it can be stopped when a new sprite for
    /// the same type arrives.
    /// </summary>
    private Dictionary<Pickup.EPICKUP, Coroutine> _timers;

    void Start ( )
    {
        _dict = new Dictionary<Pickup.EPICKUP, SItemIcon>();
        // The child Images, in hierarchy order, define the slots; slot 0 is the first one found.
        _icons = GetComponentsInChildren<Image>();
        _auxArray = new Pickup.EPICKUP[_icons.Length];

        _traveling = new List<Pickup.EPICKUP>();
        _timers = new Dictionary<Pickup.EPICKUP, Coroutine>();

        for (int i = 0; i < _auxArray.Length; i++)
        {
            _auxArray[i] = Pickup.EPICKUP.NONE;
        }
    }
	
    void Update ( )
    {
    }

    /// <summary>
    /// If the type is already shown, a different sprite restarts its coroutine with the new sprite,
    /// and the same sprite only refreshes the count and destroys the picked-up object. A new type
    /// takes the first free slot; if no slot is free, nothing happens and the object is kept. A
    /// timer of -1 means no time limit.
    /// </summary>
    public void AddItemIcon(Pickup.EPICKUP p, Transform i, float timer = -1, bool fromStore = false)
    {
        if (_dict.ContainsKey(p))
        {
            SItemIcon sii = _dict[p];
            Sprite s = i.GetComponent<SpriteRenderer>().sprite;
            if (sii.sprite != s)
            {
                sii.sprite = s;
                _dict[p] = sii;
                // The old coroutine is stopped so its timer cannot hide the icon that now shows
                // the new sprite.
                StopCoroutine(_timers[p]);
                _timers[p] = StartCoroutine(ShowItemIcon(p, _dict[p], i, timer, fromStore));
            }
            else
            {
                int n = GetUpdateNumber(p);
                UpdateNumber(p, n);
                Destroy(i.gameObject);
            }
        }
        else
        {
            int idx = 0;
            foreach (Image image in _icons)
            {
                // Both checks are needed, because a slot is reserved in _auxArray while its pickup
                // is still flying, and its sprite is set only in IconArrived.
                if (image.sprite == null && _auxArray[idx] == Pickup.EPICKUP.NONE)
                {
                    Sprite s = i.GetComponent<SpriteRenderer>().sprite;
                    _dict.Add(p, new SItemIcon(idx, image, s));
                    _auxArray[idx] = p;
                    _timers[p] = StartCoroutine(ShowItemIcon(p, _dict[p], i, timer, fromStore));
                    return;
                }
                idx++;
            }
        }
        return;
    }

    /// <summary>
    /// Makes the image and its count text transparent, clears the text and drops the sprite, which
    /// frees the slot as far as the sprite checks go.
    /// </summary>
    private void HideImage(Image m)
    {
        m.GetComponent<Animator>().Play("idle");
        Color cc = m.color;
        cc.a = 0.0f;
        m.color = cc;
        Text t = m.GetComponentInChildren<Text>();
        t.color = cc;
        t.text = string.Empty;
        m.sprite = null;
    }

    /// <summary>
    /// Without remove, the entry stays in _dict; ClearItemIcons relies on this and clears the
    /// dictionary itself afterwards.
    /// </summary>
    private void HideIcon(Pickup.EPICKUP p, bool remove = false)
    {
        if (!_dict.ContainsKey(p))
            return;

        SItemIcon sii = _dict[p];
        Image m = sii.image;
        HideImage(m);
        if (remove)
            _dict.Remove(p);
        _auxArray[sii.idx] = Pickup.EPICKUP.NONE;
        RearrangeIcons();
    }

    /// <summary>
    /// Checks only the first _dict.Count slots. For slots A, B, C with A hidden and removed, the
    /// count is 2: slot 0 takes B from slot 1, then slot 1, now empty, takes C from slot 2.
    /// </summary>
    private void RearrangeIcons()
    {
        var n = _dict.Count;
        for (int i = 0; i < n; i++)
        {
            RearrangeIcon(i);
        }
    }

    /// <summary>
    /// Fills an empty slot from the next slot that has a sprite, moving its sprite, colour, count
    /// text and ownership, and rewrites that pickup's entry with the new index; reserved slots
    /// whose pickup is still flying have no sprite and are skipped.
    /// </summary>
    private void RearrangeIcon(int idx)
    {
        if ( _auxArray[idx] == Pickup.EPICKUP.NONE )
        {
            for (int i = idx + 1; i < _icons.Length; i++)
            {
                if (_icons[i].sprite != null)
                {
                    _auxArray[idx] = _auxArray[i];
                    _auxArray[i] = Pickup.EPICKUP.NONE;
                    CopyImage(_icons[i], _icons[idx]);
                    HideImage(_icons[i]);
                    _dict[_auxArray[idx]] = new SItemIcon(idx, _icons[idx], _icons[idx].sprite);
                    break;
                }
            }
        }
    }

    private void CopyImage(Image from, Image to)
    {
        to.sprite = from.sprite;
        to.color = from.color;
        Text ft = from.GetComponentInChildren<Text>();
        Text tt = to.GetComponentInChildren<Text>();
        tt.text = ft.text;
        tt.color = ft.color;
        ft.text = string.Empty;
    }

    /// <summary>
    /// Disables the pickup's collider so it stops colliding, plays its grow and shrink animation
    /// (skipped for a shield from the store), then either flies it toward the slot or fills the
    /// slot at once. It then waits for the timer and hides and removes the icon.
    /// </summary>
    IEnumerator ShowItemIcon(Pickup.EPICKUP p, SItemIcon kv, Transform i, float timer, bool fromStore = false)
    {
        Image m = kv.image;
        i.GetComponent<BoxCollider2D>().enabled = false;
        if (p == Pickup.EPICKUP.SHIELD1)
        {
            if (!fromStore)
                i.GetComponent<Animator>().Play("icon_grow_shrink");
        }
        else if (p == Pickup.EPICKUP.GOLDENCUP)
        {
            i.GetComponent<Animator>().Play("icon_grow_shrink_noshield");
        }
        else if (p == Pickup.EPICKUP.HELMET)
        {
            i.GetComponent<Animator>().Play("icon_grow_shrink_noshield");
        }
        else
        {
            i.GetComponent<Animator>().Play("icon_grow_shrink_noshield");
        }

        if (!fromStore)
        {
            i.GetComponent<Pickup>().GoToBar(p, _icons[kv.idx].transform.position, kv.idx);
        }
        else
        {
            IconArrived(p, kv.idx, true);
        }

        if (timer == -1)
        {
            // A timer of -1 becomes 999999 seconds, so in practice the icon stays until it is
            // replaced, stopped or cleared.
            timer = 999999f;
        }

        yield return new WaitForSeconds(timer);
        HideIcon(p, true);
    }

    /// <summary>
    /// Returns the player's counter for shield, golden cup and helmet, and -1 for any other type,
    /// which UpdateNumber takes to mean that no number is shown.
    /// </summary>
    private int GetUpdateNumber(Pickup.EPICKUP p)
    {
        if (p == Pickup.EPICKUP.SHIELD1)
        {
            return GameManager.Instance.player.shieldLevel;
        }
        else if (p == Pickup.EPICKUP.GOLDENCUP)
        {
            return GameManager.Instance.player.heartRefill;
        }
        else if (p == Pickup.EPICKUP.HELMET)
        {
            return GameManager.Instance.player.OdinsPowerCount;
        }
        return -1;
    }

    /// <summary>
    /// Called when the pickup reaches slot idx, or straight away for store items; it does nothing
    /// while the player is in the Death state.
    /// </summary>
    public void IconArrived(Pickup.EPICKUP p, int idx, bool fromStore = false)
    {
        if (GameManager.Instance.player.CurrentState == Player.State.Death)
            return;

        int n = GetUpdateNumber(p);
        UpdateNumber(p, n);

        // The sprite and full alpha are set here; the RearrangeIcons call that follows may move
        // the icon into an earlier free slot.
        _icons[idx].sprite = _dict[p].sprite;
        Image m = _icons[idx];
        if (!fromStore)
            m.GetComponentInChildren<ParticleSystem>().Play();
        Color cc = m.color;
        cc.a = 1.0f;
        m.color = cc;
        Text t = m.GetComponentInChildren<Text>();
        t.color = cc;
        RearrangeIcons();
    }

    /// <summary>
    /// Hides each icon without removing it during the loop, then empties the dictionary in one
    /// step; the null check covers calls made before Start.
    /// </summary>
    public void ClearItemIcons()
    {
        if (_dict == null)
            return;

        List<Pickup.EPICKUP> keys = new List<Pickup.EPICKUP>(_dict.Keys);
        foreach (Pickup.EPICKUP key in keys)
        {
            if (_dict.ContainsKey(key))
            {
                HideIcon(key);
            }
        }
        _dict.Clear();
    }

    public void StopItemFlash(Pickup.EPICKUP ep)
    {
        HideIcon(ep, true);
    }

    /// <summary>
    /// The expand animation plays only when the icon is visible (alpha above 0) and its slot still
    /// shows this pickup's sprite, so updating the count of an icon that is still flying does not
    /// animate it.
    /// </summary>
    public void UpdateNumber(Pickup.EPICKUP p, int n)
    {
        if ( n == -1 )
            return;
        _dict[p].image.GetComponentInChildren<Text>().text = n.ToString();
        var inGame = _dict[p].image.color.a > 0.0f;
        var stillMine = _dict[p].image.sprite == _dict[p].sprite;
        if (inGame && stillMine)
            _dict[p].image.GetComponent<Animator>().Play("icon_expand");
    }

    /// <summary>
    /// A struct is copied by value, so any change must be written back into _dict, as AddItemIcon
    /// does after changing the sprite.
    /// </summary>
    struct SItemIcon
    {
        public int idx;
        public Image image;
        public Sprite sprite;

        public SItemIcon(int i, Image mm, Sprite ss)
        {
            idx = i;
            image = mm;
            sprite = ss;
        }
    }
}
