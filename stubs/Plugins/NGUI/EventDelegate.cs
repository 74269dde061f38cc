// Stand-in for NGUI's EventDelegate: calls a named method on a target by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate {
	public class Parameter {
		public Object obj;
		public System.Type expectedType;
	}

	MonoBehaviour target;
	MethodInfo method;
	public Parameter[] parameters;

	public EventDelegate(MonoBehaviour target, string methodName) {
		this.target = target;
		if (target != null) method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method == null) Debug.LogError("EventDelegate: no method " + methodName + " on " + target);
		parameters = new Parameter[method != null ? method.GetParameters().Length : 0];
	}

	public void Execute() {
		if (target == null || method == null) return;
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = parameters[i] != null ? parameters[i].obj : null;
		method.Invoke(target, args);
	}

	public static void Add(List<EventDelegate> list, EventDelegate del) {
		list.Add(del);
	}

	public static void Execute(List<EventDelegate> list) {
		// A copy, so a delegate may change the list it runs from.
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}
