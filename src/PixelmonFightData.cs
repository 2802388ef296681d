/*
 * FightCalculatorWindowParams carries no data; PixelmonFightData holds one creature's running
 * fight values and team number.
 */
using engine.unity;

public class FightCalculatorWindowParams : WindowShowParameters
{
}

public class PixelmonFightData
{
  public PixelMonData pixelMon;
  public int HP;
  public int damage;
  public int team;
  public bool isWin;
  public PixelmonLevelData level;
}
