using System;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Every test starts from a reset engine, empty saves and the game's static state as at a first start.
/// </summary>
public abstract class GameTest
{
	/// <summary>The scene's root, inactive until Activate, so fields can be wired before the objects wake.</summary>
	protected readonly GameObject Scene;

	protected GameTest()
	{
		Engine.PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-prefs-" + Environment.ProcessId + ".txt");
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
		Scene = new GameObject("Scene");
		Scene.SetActive(false);
		Go(Scene, "Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
	}

	/// <summary>Wakes the scene and runs its first frame (Start).</summary>
	protected static void Activate(GameObject root)
	{
		root.SetActive(true);
		Engine.Step();
	}

	protected static GameObject Go(GameObject parent, string path)
	{
		GameObject go = parent;
		foreach (string name in path.Split('/'))
		{
			Transform found = go.transform.Find(name);
			if (found == null)
			{
				GameObject child = new GameObject(name);
				child.transform.parent = go.transform;
				found = child.transform;
			}
			go = found.gameObject;
		}
		return go;
	}

	protected static T Add<T>(GameObject parent, string path) where T : Component
	{
		return Go(parent, path).AddComponent<T>();
	}

	protected static tk2dTextMesh Text(GameObject parent, string path)
	{
		return Add<tk2dTextMesh>(parent, path);
	}

	/// <summary>A KpButton with its ButtonNameText child.</summary>
	protected static KpButton Button(GameObject parent, string path)
	{
		GameObject go = Go(parent, path);
		Text(go, "ButtonNameText");
		return go.AddComponent<KpButton>();
	}

	protected static void Click(Component item)
	{
		item.GetComponent<tk2dUIItem>().SimulateClick();
	}

	/// <summary>Runs the action as on a device set to the named culture, then restores the culture.</summary>
	protected static void InCulture(string name, Action action)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try
		{
			action();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>A MonsterRect with its pictures, texts and button.</summary>
	protected static MonsterRect MonRect(GameObject parent, string path)
	{
		GameObject go = Go(parent, path);
		MonsterRect rect = go.AddComponent<MonsterRect>();
		rect.monsterImage = Add<tk2dSprite>(go, "Monster");
		rect.questionImage = Add<tk2dSprite>(go, "Question");
		rect.rankLabelImage = Add<tk2dSprite>(go, "Ribbon");
		rect.rectBackImage = Add<tk2dSprite>(go, "Back");
		rect.evoLabel = Go(go, "EvoLabel");
		rect.lvText = Text(go, "Lv");
		rect.countText = Text(go, "Count");
		rect.atkText = Text(go, "Atk");
		rect.button = Button(go, "Button");
		return rect;
	}

	/// <summary>An EquipmentRect with its picture in a container, level text, none icon and button.</summary>
	protected static EquipmentRect EquipRect(GameObject parent, string path)
	{
		GameObject go = Go(parent, path);
		EquipmentRect rect = go.AddComponent<EquipmentRect>();
		rect.enchantLevelText = Text(go, "EnchantLevel");
		rect.equipImageContainer = Go(go, "Container");
		rect.equipmentImage = Add<tk2dSprite>(go, "Container/Image");
		rect.noneIcon = Go(go, "NoneIcon");
		rect.button = Button(go, "Button");
		return rect;
	}

	/// <summary>The player bar: the pet's rect, the money texts and the three equipment rects.</summary>
	protected static UserInformationBar PlayerBar(GameObject parent)
	{
		GameObject go = Go(parent, "UserInformationBar");
		UserInformationBar bar = go.AddComponent<UserInformationBar>();
		bar.monsterRect = MonRect(go, "PetRect");
		bar.attackPowerText = Text(go, "Atk");
		bar.goldText = Text(go, "Gold");
		bar.gemText = Text(go, "Gem");
		bar.enchantStoneText = Text(go, "Stone");
		bar.chageOptionText = Text(go, "Coupon");
		bar.equip_rects = new[] { EquipRect(go, "Equip1"), EquipRect(go, "Equip2"), EquipRect(go, "Equip3") };
		return bar;
	}

	/// <summary>The scene's default KpDialogBox (OK, or YES and NO).</summary>
	protected static KpDialogBox DefaultDialog(GameObject parent)
	{
		GameObject go = Go(parent, "DefaultDialog");
		KpDialogBox dialog = go.AddComponent<KpDialogBox>();
		dialog.defaultDialog = true;
		dialog.view = Go(go, "View");
		dialog.titleText = Text(dialog.view, "Title");
		dialog.messageText = Text(dialog.view, "Message");
		dialog.yesButton = Button(dialog.view, "YesButton");
		dialog.noButton = Button(dialog.view, "NoButton");
		return dialog;
	}

	/// <summary>The scene's default KpToast.</summary>
	protected static KpToast DefaultToast(GameObject parent)
	{
		GameObject go = Go(parent, "DefaultToast");
		KpToast toast = go.AddComponent<KpToast>();
		toast.defaultToast = true;
		toast.view = Go(go, "View");
		toast.messageText = Text(toast.view, "Message");
		return toast;
	}
}
