using UnityEngine;

/// <summary>
/// A stackable block. Its first collision after it is activated is its landing. It finds its own
/// components, so copies of a prefab use theirs.
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(MeshRenderer))]
public class Block : MonoBehaviour
{
    private bool landed;

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set
        {
            landed = false;
            gameObject.SetActive(value);
        }
    }

    public bool IsKinematic
    {
        get { return GetComponent<Rigidbody2D>().isKinematic; }
        set { GetComponent<Rigidbody2D>().isKinematic = value; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion Rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    /// <summary>
    /// The shared material.
    /// </summary>
    public Material Material
    {
        get { return GetComponent<MeshRenderer>().sharedMaterial; }
        set { GetComponent<MeshRenderer>().sharedMaterial = value; }
    }

    /// <summary>
    /// The colour of this block's own copy of its material.
    /// </summary>
    public Color Color
    {
        get { return GetComponent<MeshRenderer>().material.color; }
        set { GetComponent<MeshRenderer>().material.color = value; }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (false == landed)
        {
            landed = true;
            Singleton<ScoreManager>.Instance.addScore();
            Singleton<BlockManager>.Instance.add(this);
            Singleton<SoundManager>.Instance.play(SoundManager.Sound.BlockStack1 + Mathf.Min(Singleton<ScoreManager>.Instance.CurrentCombo, 11));
            Singleton<GameManager>.Instance.requestNextBlock(collision.contacts[0].point.y);
        }
    }
}
