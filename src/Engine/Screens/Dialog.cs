using UnityEngine;

public class Dialog : Screen
{
    const float s_shadeOpacity = 0.5f;

    public override void Awake()
    {
        base.Awake();
        m_inputBlocker.transform.localPosition = new Vector3(0f, 0f, 50f);
        m_inputBlocker.color = Color.black;
        m_inputBlocker.opacity = s_shadeOpacity;
        m_inputBlocker.Show();
    }

    protected virtual void Close()
    {
        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }
    }
}
