/*
 * Paints a red full-screen box showing a settable message on every GUI pass.
 */
using UnityEngine;

public class DebugBox : MonoBehaviour
{
    string       m_message = "message";
    Texture      m_image;
    Rect         m_rectBox = new Rect(0f, 0f, 500f, 500f);
    int          m_count;
    private static DebugBox  m_instance;

    public string Message
    {
        set { m_message = value; }
        get { return m_message; }
    }

    public Texture Image
    {
        set { m_image = value; }
        get { return m_image; }
    }

    /// <summary>
    /// Found with FindObjectOfType on first access and cached. It stays null when the scene has no
    /// DebugBox.
    /// </summary>
    public static DebugBox Instance 
    { 
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(DebugBox)) as DebugBox;
            }
            return m_instance;
        }
    }

    void Awake()
    {
        // The box is sized to the screen once, in Awake, and is not resized later.
        m_rectBox.width = Screen.width;
        m_rectBox.height = Screen.height;
    }

    void OnGUI()
    {
        GUI.color = Color.red;
        GUI.Box(m_rectBox, m_message);
    }
}
