using engine.helpers;
using engine.unity;
using UnityEngine;

/// <summary>
/// Класс, описывающий параметры показа файтового окна
/// </summary>
public class FightWindowParams : WindowShowParameters
{
    /// <summary>
    /// Данные про тренера
    /// </summary>
    public TrainerData TrainerData;

    public TrainerPoint Trainer;

    public string nick;

    public int cups;

    /// <summary>
    /// Stores the four values as given. Null TrainerData or Trainer is not rejected here.
    /// </summary>
    public FightWindowParams( TrainerData TrainerData, TrainerPoint Trainer, string nick, int cups )
    {
        this.TrainerData = TrainerData;
        this.Trainer = Trainer;
        this.nick = nick;
        this.cups = cups;
    }
}
