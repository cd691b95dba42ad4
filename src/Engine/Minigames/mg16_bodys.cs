// The paper figure (minigame_16_figures' mother) that is taken as a tool.
public class mg16_bodys : GameElement
{
}
