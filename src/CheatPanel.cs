/*
 * References for a scrollable grid of cheat entries cloned from a template; CheatItem holds one
 * entry's label, button and background.
 */
using engine.helpers;
using engine.unity;
using UnityEngine;

public class CheatItem : MonoBehaviour
{
  public UILabel title;
  public UIButton button;
  public UISprite back;

}

[GameWindowParams(BaseGameWindowType.SteckPanel)]
public class CheatPanel : BaseGameWindow
{
  public UIScrollView scroll;
  public UIGrid grid;
  public CheatItem template;


}
