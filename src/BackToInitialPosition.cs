/*
 * Stores the object's starting position in Awake, as local or world space according to
 * useLocalPosition. It then snaps the object back to that position each time it is enabled or
 * disabled, as chosen by when.
 */
using UnityEngine;

public class BackToInitialPosition : MonoBehaviour {

	public enum When
	{
		OnEnable,
		OnDisable
	}
    [SerializeField]
    private When when;
    [SerializeField]
    private bool useLocalPosition;
    /// <summary>
    /// This is set only in Awake, so it stays the reset point for the object's whole lifetime.
    /// </summary>
    private Vector3 initPosition;

    void Awake()
    {
        if (useLocalPosition)
            initPosition = this.transform.localPosition;
        else
            initPosition = this.transform.position;
    }

    void OnEnable()
    {
        if (when == When.OnEnable)
        {
            if (useLocalPosition)
                this.transform.localPosition = initPosition;
            else
                this.transform.position = initPosition;
        }
    }

    void OnDisable()
    {
        if (when == When.OnDisable)
        {
            if (useLocalPosition)
                this.transform.localPosition = initPosition;
            else
                this.transform.position = initPosition;
        }
    }
}
