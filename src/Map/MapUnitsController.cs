using System;
using engine.events;
using engine.unity;
using UnityEngine;

/// <summary>
/// The units on the map: the local player, made from its prefab when first asked for, and the enemy
/// portal events.
/// </summary>
public sealed class MapUnitsController : MonoSingleton<MapUnitsController>
{
	private const string PlayerPrefab = "Prefabs/Map/PlayerComponents";

	public enum EventType
	{
		ENEMY_PORTAL_APPEAR,
		ENEMY_PORTAL_DISAPPEAR
	}

	public class MapUnitsEventArgs
	{
	}

	private readonly BaseEvent<MapUnitsEventArgs> _dispatcher = new BaseEvent<MapUnitsEventArgs>();
	private GameObject _myPlayer;

	public GameObject MyPlayer
	{
		get
		{
			if (_myPlayer == null)
			{
				_myPlayer = Instantiate<GameObject>(Resources.Load<GameObject>(PlayerPrefab), Vector3.zero, Quaternion.identity);
				_myPlayer.name = "Player";
				_myPlayer.GetComponent<MapUnitsRegistrator>().IsPlayer = true;
			}
			return _myPlayer;
		}
	}

	public void Subscribe(EventType eventType, Action<MapUnitsEventArgs> action)
	{
		_dispatcher.Subscribe<EventType>(action, eventType);
	}

	public void Dispatch(EventType eventType, MapUnitsEventArgs args)
	{
		_dispatcher.Dispatch<EventType>(args, eventType);
	}
}
