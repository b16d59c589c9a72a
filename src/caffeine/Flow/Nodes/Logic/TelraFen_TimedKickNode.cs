/*
 * When triggered, starts an asynchronous loop that fires the node wired to "kick" after each
 * delay. In Always mode the loop runs until play mode stops; in Number mode it runs a set number
 * of times. Event meanwhile returns and calls Next() at once.
 */
using Caffeine.Flow.Nodes.Actions;
using System;
using System.Threading.Tasks;
using UnityEditor;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic
{
	[CreateNodeMenu("Flow/Logic/Timed Kick")]
	public class TelraFen_TimedKickNode : TelraFen_UpdatableNode
	{
		public enum Repeat { Always, Number}
		[NodeEnum] public Repeat repeat;
		/*Delay for next kick action*/
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float timeDelay;
		/*repeat times if Number is selected*/
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int times;
		[SerializeField][Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public EventPort kick;

		/// <summary>
		/// Looked up from the kick connection on each access until one is found, then kept.
		/// </summary>
		private TelraFen_UpdatableNode _nextKickNode;
		/// <summary>
		/// Stops a second Always loop from starting while one is still running.
		/// </summary>
		private bool _alwaysKicking;

		private TelraFen_UpdatableNode NextKickNode
		{
			get
			{
				if (_nextKickNode == null)
				{
					var connectedNode = GetOutputPort("kick").Connection;
					_nextKickNode = (connectedNode != null) ? (TelraFen_UpdatableNode)connectedNode.node : null;
				}
				return _nextKickNode;
			}
		}

		/// <summary>
		/// To add sth you want then outside of Kick()
		/// </summary>
		public override void Main()
		{

		}
		/// <summary>
		/// Trigger the event function
		/// </summary>
		public override void Event()
		{
			// Initialize connected nodes
			if (!initialized) InitializeConnectedNodes();

			if (NextKickNode != null)
			{
				// Kick is async void, so Event does not wait for any delay before calling Next().
				Kick();
			}

			Next();
		}

		/// <summary>
		/// Introducing the timed mechanism
		/// </summary>
		public async void Kick()
		{
			var connectedTimeDelay = GetInputPort("timeDelay").Connection;
			if (connectedTimeDelay != null)
			{
				// A connected delay is read once per Kick call; the loop below keeps using that
				// value on every pass.
				timeDelay = GetInputValue("timeDelay", 0f);
			}

			if (NextKickNode != null && repeat == Repeat.Always)
			{
				if (_alwaysKicking) return;
				_alwaysKicking = true;
				while (Application.isPlaying)
				{
					int delayMs = (int)(timeDelay * 1000);
					// A zero delay yields instead of awaiting a zero-length Task.Delay, so each
					// pass still hands control back.
					if (delayMs == 0) await Task.Yield();
					else await Task.Delay(delayMs);

					Main();
					NextKickNode.Event();
				}
				_alwaysKicking = false;
			}
			else if (NextKickNode != null && repeat == Repeat.Number)
			{
				var connectedTimes = GetInputPort("times").Connection;
				if (connectedTimes != null)
				{
					times = GetInputValue("times", 0);
				}

				int count = times;

				while (count > 0 && Application.isPlaying)
				{
					count--;

					// For example, timeDelay 0.5 and times 3 give three kicks at about 0.5, 1.0
					// and 1.5 seconds.
					await Task.Delay((int)(timeDelay * 1000));

					Main();
					NextKickNode.Event();
				}
			}
		}
	}
}
