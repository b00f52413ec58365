/*
 * Holds messages for a human player and shows them only while that player's world turn is active.
 * News and event windows that arrive outside the turn are queued; NewWorldTurn marks the player
 * current, and BeginWorldTurn drains the queues, one event at a time with each closed window
 * releasing the next. Income messages that arrive outside the turn are dropped, not queued.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SkyEngine;
using SkyEngine.Battle;


public class HumanPlayer : PlayerController {
	/// <summary>
	/// One queued news item: its text, the player it concerns and the transform TitleManager places
	/// it on.
	/// </summary>
	private struct Message {
		public string _text;
		public PlayerController _player;
		public Transform _transform;

		public Message(string text, PlayerController player, Transform transform) {
			_text = text;
			_player = player;
			_transform = transform;
		}
	}

	Queue<Message> _news = new Queue<Message>();
	Queue<CallbackWindow> _events = new Queue<CallbackWindow>();

	bool _isCurrent, _announcingEvent;

	public void StoreSelectedArmy(GameObject army) {
		_lastSelectedArmy = army;
	}

	public GameObject RestoreSelectedArmy() {
		return _lastSelectedArmy;
	}

	void Announce(Message message) {
		TitleManager.CreateMessage(message._text, message._player, message._transform);
		// Schedules another pass after 0.1 seconds so queued news appears one item at a time
		// rather than all at once.
		Invoke("Announce", 0.1f);
	}

	void Announce(CallbackWindow window) {
		// Set before opening so AddEvent and Announce hold back further windows until this one's
		// callback clears it.
		_announcingEvent = true;
		window.gameObject.SetActive(true);
		// Closing the window lets the next event show and carries on with the queues.
		window.SetCallback(delegate { _announcingEvent = false; Announce(); });
		Modals.Open(window);
	}

	/// <summary>
	/// Shows at most one event and one news item per call, an event only while none is open. The
	/// rest follow through the timed call and the window callbacks.
	/// </summary>
	public void Announce() {
		if (_events.Count > 0 && !_announcingEvent) {
			Announce(_events.Dequeue());
		}
		if (_news.Count > 0) {
			Announce(_news.Dequeue());
		}
	}

	public override void AddGold(int gold) {
		base.AddGold(gold);
		AddIncomeNews(ResourceType.GOLD, gold, false);
	}

	/// <summary>
	/// A queued window is deactivated so it stays hidden until Announce reactivates it.
	/// </summary>
	public void AddEvent(CallbackWindow window) {
		if (_isCurrent && !_announcingEvent) {
			Announce(window);
		} else {
			window.gameObject.SetActive(false);
			_events.Enqueue(window);
		}
	}

	public override void AddNews(string news, PlayerController player, Transform parent) {
		var message = new Message(news, player, parent);
		if (_isCurrent) {
			Announce(message);
		} else {
			_news.Enqueue(message);
		}
	}

	public override void AddIncomeNews(ResourceType type, int value, bool isDaily) {
		if (_isCurrent) {
			WorldTitleManager.CreateResourceMessage(type, value, isDaily);
		}
	}

	public override void NewWorldTurn() {
		base.NewWorldTurn();
		_isCurrent = true;
	}

	public void BeginWorldTurn() {
		Announce();
	}

	public override void EndWorldTurn() {
		base.EndWorldTurn();
		_isCurrent = false;
	}
}
