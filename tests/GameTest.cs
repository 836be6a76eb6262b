using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Every test starts from a reset engine, empty saves and the game's static state as at a first start.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		foreach (Type type in typeof(AppInfo).Assembly.GetTypes())
		{
			if (type.Namespace == "UnityEngine" || type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute), false))
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			}
			if (type.TypeInitializer != null)
			{
				// Runs the static initializers again (a type initializer cannot be invoked through reflection twice).
				DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}
}
