using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point on the map that a tap acts on; its collider is on the layer the map taps raycast.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public abstract class MapGamePoint : MonoBehaviour
{
	/// <summary>
	/// The point's model.
	/// </summary>
	public GameObject meshContainer;
	/// <summary>
	/// Shown instead of the model while the point is not known yet.
	/// </summary>
	public GameObject unknowContainer;

	protected abstract string LayerName { get; }

	protected virtual void Awake()
	{
		gameObject.layer = LayerMask.NameToLayer(LayerName);
	}

	public abstract void OnClickPointProcess();

	public void DestroyMapGamePoint()
	{
		Destroy(gameObject);
	}
}

/// <summary>
/// A wild creature on the map; a tap starts catching it.
/// </summary>
public class PixelMonPoint : MapGamePoint
{
	public PixelMonData pixelMonData;

	protected override string LayerName
	{
		get { return "Pokemon"; }
	}

	public override void OnClickPointProcess()
	{
		CatchScreen.Get.Show(this);
	}
}

/// <summary>
/// A trainer on the map; a tap opens a fight against its creatures.
/// </summary>
public class TrainerPoint : MapGamePoint
{
	public List<PixelMonData> TrainerMons = new List<PixelMonData>();

	protected override string LayerName
	{
		get { return "Trainer"; }
	}

	public override void OnClickPointProcess()
	{
		FightWindow.Show(new FightWindowParams(null, this, null, 0));
	}
}

/// <summary>
/// A gold bar on the map; a tap starts mining it.
/// </summary>
public class GoldBarPoint : MapGamePoint
{
	public MiniGameData miniGame;

	protected override string LayerName
	{
		get { return "Pokemon"; }
	}

	public override void OnClickPointProcess()
	{
		MiningScreen.Get.Show(miniGame, this);
	}
}
