/// <summary>
/// Registers itself in Awake as the instance behind GenericPanel's static Show, Hide and visible.
/// </summary>
public class HiddenObjectPanel : GenericPanel<HiddenObjectPanel>
{
    public override void Awake()
    {
        base.Awake();
        s_instance = this;
    }
}
