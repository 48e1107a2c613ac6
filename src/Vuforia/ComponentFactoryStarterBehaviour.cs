/*
 * On Awake, finds the instance methods declared directly on this class that carry FactorySetter
 * and calls each one. Here that installs a VuforiaBehaviourComponentFactory as
 * BehaviourComponentFactory.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Vuforia
{
	public class ComponentFactoryStarterBehaviour : MonoBehaviour
	{
		void Awake()
		{
			var methods = this.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).ToList();
			methods.AddRange(this.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
			foreach (var method in methods) {
				foreach (var att in method.GetCustomAttributes(true)) {
					if (att is FactorySetter) {
						// A tagged method must take no parameters and return void to bind to
						// Action.
						Action method2call = Delegate.CreateDelegate(typeof(Action), this, method) as Action;
						if (method2call != null) method2call();
					}
				}
			}
		}

		[FactorySetter]
		void SetBehaviourComponentFactory()
		{
			Debug.Log("Setting BehaviourComponentFactory");
			BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
		}
	}
}
