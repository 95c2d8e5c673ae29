/*
 * Keeps the player's key bindings, keyed by button name, and mirrors them into InputManager. Start
 * loads the saved mapping from PlayerPrefsX, or builds defaults when none is stored, then pushes
 * every binding to InputManager. SetButtonForKey later rebinds one button: it first takes the new
 * key away from any other binding, then re-pushes and saves. Axis bindings come as positive and
 * negative halves sharing one input name, and FindPairAxis joins them so InputManager receives
 * both keys of an axis together. The mapping is stored as JSON with embedded type names so
 * ReadMapping can rebuild the right subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.digitald4.InputManager;
using CyneVik.Utils;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class InputConfigure : SimpleSingleton<InputConfigure>
{
   /// <summary>
   /// PlayerPrefsX key under which SaveMapping writes the JSON mapping and LoadMapping reads it.
   /// </summary>
   public const string INPUT_MAPPING_KEY = "InputPlayer";

   /// <summary>
   /// Button name to binding. It stays null until Start runs LoadMapping, and the public methods
   /// index it with no null check, so they rely on Start having run first.
   /// </summary>
   private Dictionary<string, ButtonBinding> buttons;

   /// <summary>
   /// LoadMapping must come before the loop because it is what fills buttons. Each axis half is
   /// pushed with its complete pair, so an axis is sent twice, once per half, with the same keys.
   /// </summary>
   protected void Start()
   {
      LanguageManager.SetDontDestroyOnLoad();
      LoadMapping();
      foreach (var item in buttons)
      {
         ButtonBinding button = item.Value;

         AxisBinding axis = button as AxisBinding;

         if (axis != null)
         {
            // For Forward (Vertical, positive, W) this finds Backward (Vertical, negative, S) and
            // yields p=W, n=S.
            AxisPair axisPair = FindPairAxis(axis);
            InputManager.ChangeAxis(button.GetInputButtonName(), axisPair.pKeyCode, axisPair.nKeyCode, true);
         }
         else if (button is KeyBinding)
         {
            InputManager.ChangeButtonKey(button.GetInputButtonName(), item.Value.GetPrimaryKey(), true);
         }
      }
   }

   /// <summary>
   /// Default mapping, used only when nothing is saved. Axis entries pair up by inputKey: Forward
   /// and Backward share Vertical, Left and Right share Horizontal, and isPositive picks each one's
   /// side.
   /// </summary>
   private void Init()
   {
      buttons = new Dictionary<string, ButtonBinding>
      {
         {"Forward", new AxisBinding
         {
            inputKey = "Vertical",
            primary = KeyCode.W,
            isPositive = true,
            localizationKey = "PlayerInput/Keys/Forward"
         }},
         {"Left", new AxisBinding
         {
            inputKey = "Horizontal",
            primary = KeyCode.A,
            isPositive = false,
            localizationKey = "PlayerInput/Keys/Left"
         }},
         {"Backward", new AxisBinding
         {
            inputKey = "Vertical",
            primary = KeyCode.S,
            isPositive = false,
            localizationKey = "PlayerInput/Keys/Backward"
         }},
         {"Right", new AxisBinding
         {
            inputKey = "Horizontal",
            primary = KeyCode.D,
            isPositive = true,
            localizationKey = "PlayerInput/Keys/Right"
         }},
         {"Jump", new KeyBinding
         {
            inputKey = "Jump",
            primary = KeyCode.Space,
            localizationKey = "PlayerInput/Keys/Jump"
         }},
         {"InventoryMenu", new KeyBinding
         {
            inputKey = "InventoryMenu",
            primary = KeyCode.I,
            localizationKey = "PlayerInput/Keys/InventoryMenu"
         }},
         {"CraftMenu", new KeyBinding
         {
            inputKey = "CraftMenu",
            primary = KeyCode.K,
            localizationKey = "PlayerInput/Keys/CraftMenu"
         }},
         {"Action", new KeyBinding
         {
            primary = KeyCode.Mouse0,
            inputKey = "Action",
            localizationKey = "PlayerInput/Keys/Action"
         }},
         {"CancelAction", new KeyBinding
         {
          primary = KeyCode.Mouse1,
          inputKey = "CancelAction",
          localizationKey = "PlayerInput/Keys/CancelAction"
         }},
         {"QuickBar1", new KeyBinding
         {
         primary = KeyCode.Alpha1,
         inputKey = "QuickBar1",
         localizationKey = "PlayerInput/Keys/QuickBar1"
         }},
         {"QuickBar2", new KeyBinding
         {
         primary = KeyCode.Alpha2,
         inputKey = "QuickBar2",
         localizationKey = "PlayerInput/Keys/QuickBar2"
         }},
         {"QuickBar3", new KeyBinding
         {
         primary = KeyCode.Alpha3,
         inputKey = "QuickBar3",
         localizationKey = "PlayerInput/Keys/QuickBar3"
         }},
         {"QuickBar4", new KeyBinding
         {
         primary = KeyCode.Alpha4,
         inputKey = "QuickBar4",
         localizationKey = "PlayerInput/Keys/QuickBar4"
         }},
         {"QuickBar5", new KeyBinding
         {
         primary = KeyCode.Alpha5,
         inputKey = "QuickBar5",
         localizationKey = "PlayerInput/Keys/QuickBar5"
         }}
      };
   }

   public string[] GetButtonNames() => buttons.Keys.ToArray();

   /// <summary>
   /// Turns a button's current key into display text. No key gives an empty string, mouse buttons
   /// and Space come from localization, top-row digits give the digit, and any other key falls back
   /// to its KeyCode name, so KeyCode.W gives "W". An unknown button name logs an error and returns
   /// "N/A".
   /// </summary>
   public string GetHumanNameFormButton(string buttonName)
   {
      if (buttons.ContainsKey(buttonName))
      {
         switch (buttons[buttonName].GetPrimaryKey())
         {
            case KeyCode.None:
               return "";
            case KeyCode.Mouse0:
               return LanguageManager.Instance.GetTextValue("PlayerInput/Keys/LMB");
            case KeyCode.Mouse1:
               return LanguageManager.Instance.GetTextValue("PlayerInput/Keys/RMB");
            case KeyCode.Space:
               return LanguageManager.Instance.GetTextValue("PlayerInput/Keys/Space");
            case KeyCode.Alpha0:
               return "0";
            case KeyCode.Alpha1:
               return "1";
            case KeyCode.Alpha2:
               return "2";
            case KeyCode.Alpha3:
               return "3";
            case KeyCode.Alpha4:
               return "4";
            case KeyCode.Alpha5:
               return "5";
            case KeyCode.Alpha6:
               return "6";
            case KeyCode.Alpha7:
               return "7";
            case KeyCode.Alpha8:
               return "8";
            case KeyCode.Alpha9:
               return "9";
            default:
               return buttons[buttonName].GetPrimaryKey().ToString();
         }
      }
      else
      {
         Debug.LogError("Error input manager");
      }

      return "N/A";
   }

   /// <summary>
   /// Rebinds one button and returns the names of the other buttons that lost the key to it. For
   /// example, binding Jump to W clears Forward and returns ["Forward"]. An unknown name logs an
   /// error, changes and saves nothing, and returns an empty list.
   /// </summary>
   public List<string> SetButtonForKey(string buttonToRebind, KeyCode keyCode)
   {
      if (buttons.ContainsKey(buttonToRebind))
      {
         // The rebound button itself is excluded by name inside this call, so only other bindings
         // lose keyCode.
         List<string> findingDuplicates = DeleteDuplicatesKeyCode(buttonToRebind, keyCode);
         buttons[buttonToRebind].SetPrimaryKey(keyCode);

         AxisBinding axis = buttons[buttonToRebind] as AxisBinding;

         if (axis != null)
         {
            // Computed after SetPrimaryKey, so the pair carries the new key on this binding's side
            // and the partner's current key on the other.
            AxisPair axisPair = FindPairAxis(axis);
            InputManager.ChangeAxis(buttons[buttonToRebind].GetInputButtonName(), axisPair.pKeyCode, axisPair.nKeyCode,
               true);
         }
         else if (buttons[buttonToRebind] is KeyBinding)
         {
            InputManager.ChangeButtonKey(buttons[buttonToRebind].GetInputButtonName(), keyCode, true);
         }


         // Saves after every successful rebind, which also stores the bindings cleared as
         // duplicates.
         SaveMapping();

         return findingDuplicates;
      }

      Debug.LogError("Error set button for key");
      return new List<string>();
   }

   /// <summary>
   /// Finds the other half of an axis: a binding with the same input name and the opposite
   /// isPositive. Each half's key is placed on its own side. If there is no partner, or the only
   /// match has the same sign, both fields keep their default KeyCode.None, so even the searched
   /// binding's own key is not returned.
   /// </summary>
   private AxisPair FindPairAxis(AxisBinding findingAxis)
   {
      AxisPair axisPair = new AxisPair();
      foreach (var axis in buttons)
      {
         AxisBinding anAxis = axis.Value as AxisBinding;

         if (anAxis != null && anAxis.GetInputButtonName() == findingAxis.GetInputButtonName())
         {
            if (anAxis.isPositive && !findingAxis.isPositive)
            {
               axisPair.nKeyCode = findingAxis.GetPrimaryKey();
               axisPair.pKeyCode = anAxis.GetPrimaryKey();
               return axisPair;
            }
            else if (!anAxis.isPositive && findingAxis.isPositive)
            {
               axisPair.pKeyCode = findingAxis.GetPrimaryKey();
               axisPair.nKeyCode = anAxis.GetPrimaryKey();
               return axisPair;
            }
         }
      }

      return axisPair;
   }


   /// <summary>
   /// Unbinds every other button whose key equals searchKeyCode, updates InputManager for each one,
   /// and returns their names. Changing the binding objects while enumerating does not modify the
   /// dictionary itself, because no entries are added or removed.
   /// </summary>
   private List<string> DeleteDuplicatesKeyCode(string buttonToRebind, KeyCode searchKeyCode)
   {
      List<string> duplicates = new List<string>();
      foreach (var button in buttons)
      {
         if (button.Key != buttonToRebind &&
             button.Value.GetPrimaryKey() == searchKeyCode)
         {
            button.Value.SetPrimaryKey(KeyCode.None);
            AxisBinding axis = button.Value as AxisBinding;
            if (axis != null)
            {
               // This binding's key is already None at this point; the checks below also blank the
               // partner's side if it holds the same key.
               AxisPair axisPair = FindPairAxis(axis);
               if (axisPair.pKeyCode == searchKeyCode)
               {
                  axisPair.pKeyCode = KeyCode.None;
               }

               if (axisPair.nKeyCode == searchKeyCode)
               {
                  axisPair.nKeyCode = KeyCode.None;
               }

               InputManager.ChangeAxis(button.Value.GetInputButtonName(), axisPair.pKeyCode,
                  axisPair.nKeyCode, true);
            }
            else if (button.Value is KeyBinding)
            {
               InputManager.ChangeButtonKey(button.Value.GetInputButtonName(), KeyCode.None, true);
            }

            duplicates.Add(button.Key);
         }
      }

      return duplicates;
   }

   /// <summary>
   /// An unknown name logs an error and returns an empty string rather than throwing.
   /// </summary>
   public string GetLocalizationTitleForButton(string buttonName)
   {
      if (buttons.ContainsKey(buttonName))
      {
         return buttons[buttonName].GetLocalized();
      }

      Debug.LogError("Doesnt contains localization for #" + buttonName);
      return "";
   }

   /// <summary>
   /// Saved data replaces the defaults entirely. Init runs only when nothing is stored, so a button
   /// absent from the saved JSON stays absent.
   /// </summary>
   private void LoadMapping()
   {
      var data = PlayerPrefsX.GetString(INPUT_MAPPING_KEY, "");
      if (!string.IsNullOrEmpty(data))
      {
         buttons = ReadMapping(data);
      }
      else
         Init();
   }

   /// <summary>
   /// Rebuilds the dictionary from the JSON that SaveMapping writes. The root's own $type entry and
   /// any non-object values are skipped.
   /// </summary>
   private static Dictionary<string, ButtonBinding> ReadMapping(string data)
   {
      var result = new Dictionary<string, ButtonBinding>();
      var root = JObject.Parse(data);
      foreach (var property in root.Properties())
      {
         if (property.Name == "$type" || !(property.Value is JObject entry))
            continue;

         // $type holds an assembly-qualified name, and the part before the first comma is the full
         // type name; it is stripped before conversion. A missing or unrecognized name falls back
         // to the base ButtonBinding, which Start and SetButtonForKey then push as neither axis
         // nor key.
         var typeName = ((string) entry["$type"] ?? "").Split(',')[0].Trim();
         entry.Remove("$type");

         Type bindingType = typeof(ButtonBinding);
         if (typeName == typeof(AxisBinding).FullName)
            bindingType = typeof(AxisBinding);
         else if (typeName == typeof(KeyBinding).FullName)
            bindingType = typeof(KeyBinding);

         result[property.Name] = (ButtonBinding) entry.ToObject(bindingType);
      }

      return result;
   }

   public void SaveMapping()
   {
      // TypeNameHandling.All writes $type on the root and on each binding, which ReadMapping uses
      // to tell AxisBinding from KeyBinding.
      var serializeData = JsonConvert.SerializeObject(buttons, Formatting.None,
         new JsonSerializerSettings()
         {
            TypeNameHandling = TypeNameHandling.All
         }
      );
      PlayerPrefsX.SetString(INPUT_MAPPING_KEY, serializeData);
   }

   /// <summary>
   /// Base binding: the InputManager input name, the current key and a localization key for the
   /// on-screen label.
   /// </summary>
   public class ButtonBinding
   {
      public string inputKey;
      public KeyCode primary;
      public string localizationKey;

      public string GetInputButtonName()
      {
         return inputKey;
      }

      public string GetLocalized() => LanguageManager.Instance.GetTextValue(localizationKey);
      public KeyCode GetPrimaryKey() => primary;

      public void SetPrimaryKey(KeyCode value)
      {
         primary = value;
      }

      /// <summary>
      /// Plain bindings report true; AxisBinding overrides this with its isPositive flag.
      /// </summary>
      public virtual bool IsPositiveAxis()
      {
         return true;
      }
   }

   [Serializable]
   public class KeyBinding : ButtonBinding
   {
   }

   public class AxisBinding : ButtonBinding
   {
      /// <summary>
      /// Side of the shared axis this half drives: true for the positive key, false for the
      /// negative.
      /// </summary>
      public bool isPositive;

      public override bool IsPositiveAxis()
      {
         return isPositive;
      }
   }

   /// <summary>
   /// Positive and negative keys of one axis, as passed to InputManager.ChangeAxis.
   /// </summary>
   public class AxisPair
   {
      public KeyCode pKeyCode;
      public KeyCode nKeyCode;
   }
}
