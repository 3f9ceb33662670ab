// Stand-in for Photon PUN (PhotonView, PhotonTargets, PunRPC): not Photon itself, written from what src/ calls.
// RPC runs the [PunRPC] method by name on the MonoBehaviours of the view's GameObject when the targets include the
// local player, and sends it to the other players in the room (PhotonNetwork), whose view of the same name runs it;
// as in PUN, nothing runs outside a room, and a call that no receiver takes is logged.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets { All, Others }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.Log("RPCs can only be sent in rooms. Call of \"" + methodName + "\" is not executed.");
			return;
		}
		if (parameters == null) parameters = new object[0];
		Run(methodName, parameters, target == PhotonTargets.All);
		PhotonNetwork.SendRPC(gameObject.name, methodName, parameters);
	}

	// Finds the receiver of an RPC on this view's GameObject and, if asked, runs it.
	internal void Run(string methodName, object[] parameters, bool call)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == methodName && x.IsDefined(typeof(PunRPC), false) && Takes(x.GetParameters(), parameters));
				if (m != null)
				{
					if (call) Call(m, mb, parameters);
					found = true;
					break;
				}
			}
		}
		if (!found) Debug.Log("PhotonView on \"" + gameObject.name + "\" has no method \"" + methodName + "\" marked with [PunRPC] that takes " + parameters.Length + " argument(s) of these types.");
	}

	static bool Takes(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}

	// Invokes and lets the method's own exception through, not the reflection wrapper.
	internal static void Call(MethodInfo m, object target, object[] args)
	{
		try
		{
			m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
