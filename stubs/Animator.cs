// Stand-in for Unity's Animator: parameters, and a minimal controller that the host builds
// (states holding StateMachineBehaviours, transitions on bools, triggers or a state's end).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public struct AnimatorStateInfo {
	}

	/// <summary>
	/// Script of an animator state.
	/// </summary>
	public class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
	}

	/// <summary>
	/// States and transitions, built by the host; the first state is the default.
	/// </summary>
	public class AnimatorController {
		public readonly List<AnimatorState> states = new List<AnimatorState>();

		public AnimatorState AddState(string name, params StateMachineBehaviour[] behaviours) {
			AnimatorState state = new AnimatorState { name = name, behaviours = behaviours };
			states.Add(state);
			return state;
		}
	}

	public class AnimatorState {
		public string name;
		public StateMachineBehaviour[] behaviours;
		internal readonly List<(AnimatorState to, string[] conditions)> transitions = new List<(AnimatorState, string[])>();

		/// <summary>
		/// Taken when every condition (a bool or a trigger) holds, or with none once the state has
		/// run a frame, as at an animation's end.
		/// </summary>
		public AnimatorState AddTransition(AnimatorState to, params string[] conditions) {
			transitions.Add((to, conditions));
			return this;
		}
	}

	public class Animator : Behaviour {
		public AnimatorController controller;
		public float speed = 1;

		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly HashSet<string> triggers = new HashSet<string>();
		private AnimatorState current;
		private int framesInState;

		public AnimatorState CurrentState { get { return current; } }

		public void SetTrigger(string name) {
			triggers.Add(name);
		}

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}

		public bool GetBool(string name) {
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		/// <summary>
		/// Whether a trigger is set and not yet used, or a bool is true.
		/// </summary>
		public bool IsSet(string name) {
			return triggers.Contains(name) || GetBool(name);
		}

		internal void Step() {
			if (controller == null || controller.states.Count == 0) return;
			if (current == null) Enter(controller.states[0]);
			foreach (StateMachineBehaviour b in current.behaviours) {
				b.OnStateUpdate(this, default(AnimatorStateInfo), 0);
			}
			framesInState++;
			foreach (var transition in current.transitions) {
				bool holds = transition.conditions.Length == 0 ? framesInState > 0 : transition.conditions.All(IsSet);
				if (!holds) continue;
				triggers.ExceptWith(transition.conditions);
				foreach (StateMachineBehaviour b in current.behaviours) {
					b.OnStateExit(this, default(AnimatorStateInfo), 0);
				}
				Enter(transition.to);
				break;
			}
		}

		private void Enter(AnimatorState state) {
			current = state;
			framesInState = 0;
			foreach (StateMachineBehaviour b in state.behaviours) {
				b.OnStateEnter(this, default(AnimatorStateInfo), 0);
			}
		}
	}
}
