/*
 * Drives a selection screen by re-raising UI callbacks as C# events through
 * EventUtilities.NotifyAction, with this as the sender. The callbacks come from six profile
 * buttons, two simulation-mode checkboxes and an ad-hoc mission start. Ad-hoc options are read
 * straight from checkboxes and text inputs through properties; numeric fields come back as raw
 * strings for listeners to parse. Start fills those inputs with defaults and shows the standard
 * missions panel. After that, a toggle swaps the two panels, and the no-wind-zone submit handlers
 * keep the bottom value below the top.
 */
using System;
using UnityEngine;

public class SelectionUIController : MonoBehaviour
{
	/// <summary>
	/// Carries a zero-based profile index, 0 to 5, sent by the six OnProfileNNSelected handlers.
	/// </summary>
	public event Action<object, int> ProfileDidSelect;

	/// <summary>
	/// Carries the checkbox state and the configuration name of the mode whose checkbox changed.
	/// </summary>
	public event Action<object, bool, string> SimulationModeDidCheck;

	/// <summary>
	/// Passes only the sender; listeners read the ad-hoc settings through the properties below.
	/// </summary>
	public event Action<object> AdHocModeDidStart;

	/// <summary>
	/// Matched as a substring in SetupSimulationMode and sent along with SimulationModeDidCheck.
	/// </summary>
	[SerializeField]
	private string mode1ConfigurationName;

	[SerializeField]
	private string mode2ConfigurationName;

	[SerializeField]
	private UIToggle simulationMode1Checkbox;

	[SerializeField]
	private UIToggle simulationMode2Checkbox;

	[SerializeField]
	private GameObject standardMissionsPanel;

	[SerializeField]
	private GameObject adHocMissionPanel;

	[SerializeField]
	private UIToggle damagedEngineCheckbox;

	[SerializeField]
	private UIToggle damagedGearCheckbox;

	[SerializeField]
	private UIToggle rainCheckbox;

	[SerializeField]
	private UIInput noWindZoneTopInput;

	[SerializeField]
	private UIInput noWindZoneBottomInput;

	[SerializeField]
	private UIInput windIntensityInput;

	[SerializeField]
	private UIInput turbulenceIntensityInput;

	[SerializeField]
	private UIInput turbulenceDelayInput;

	[SerializeField]
	private UIInput turbulenceDurationInput;

	public bool DamagedEngine
	{
		get
		{
			return this.damagedEngineCheckbox.value;
		}
	}

	public bool DamagedGear
	{
		get
		{
			return this.damagedGearCheckbox.value;
		}
	}

	public bool Rain
	{
		get
		{
			return this.rainCheckbox.value;
		}
	}

	/// <summary>
	/// Returns the raw input text, which may be empty or non-numeric; the submit handlers parse it
	/// with float.Parse.
	/// </summary>
	public string NoWindZoneTop
	{
		get
		{
			return this.noWindZoneTopInput.value;
		}
	}

	public string NoWindZoneBottom
	{
		get
		{
			return this.noWindZoneBottomInput.value;
		}
	}

	public string WindIntensity
	{
		get
		{
			return this.windIntensityInput.value;
		}
	}

	public string TurbulanceIntensity
	{
		get
		{
			return this.turbulenceIntensityInput.value;
		}
	}

	public string TurbulanceDelay
	{
		get
		{
			return this.turbulenceDelayInput.value;
		}
	}

	public string TurbulanceDuration
	{
		get
		{
			return this.turbulenceDurationInput.value;
		}
	}

	/// <summary>
	/// Bottom 100 and top 200 already satisfy the ordering the submit handlers enforce. Only the
	/// standard panel starts active, so the toggle handler can swap the two panels.
	/// </summary>
	public void Start()
	{
		this.noWindZoneBottomInput.value = "100";
		this.noWindZoneTopInput.value = "200";
		this.windIntensityInput.value = "0";
		this.turbulenceIntensityInput.value = "0";
		this.turbulenceDelayInput.value = "3";
		this.turbulenceDurationInput.value = "4";
		this.adHocMissionPanel.SetActive(false);
		this.standardMissionsPanel.SetActive(true);
	}

	/// <summary>
	/// Mode 2 is chosen whenever its configuration name appears anywhere in the argument, and mode
	/// 1 otherwise. The other checkbox is always cleared, so exactly one mode shows as checked.
	/// </summary>
	public void SetupSimulationMode(string simulaitonMode)
	{
		if (simulaitonMode.Contains(this.mode2ConfigurationName))
		{
			this.simulationMode2Checkbox.value = true;
			this.simulationMode1Checkbox.value = false;
		}
		else
		{
			this.simulationMode1Checkbox.value = true;
			this.simulationMode2Checkbox.value = false;
		}
	}

	public void OnProfile01Selected()
	{
		// Each profile handler sends a fixed index, from 0 for Profile01 up to 5 for Profile06.
		EventUtilities.NotifyAction<object, int>(this.ProfileDidSelect, this, 0);
	}

	public void OnProfile02Selected()
	{
		EventUtilities.NotifyAction<object, int>(this.ProfileDidSelect, this, 1);
	}

	public void OnProfile03Selected()
	{
		EventUtilities.NotifyAction<object, int>(this.ProfileDidSelect, this, 2);
	}

	public void OnProfile04Selected()
	{
		EventUtilities.NotifyAction<object, int>(this.ProfileDidSelect, this, 3);
	}

	public void OnProfile05Selected()
	{
		EventUtilities.NotifyAction<object, int>(this.ProfileDidSelect, this, 4);
	}

	public void OnProfile06Selected()
	{
		EventUtilities.NotifyAction<object, int>(this.ProfileDidSelect, this, 5);
	}

	public void OnSimulationMode1CheckboxChecked(bool state)
	{
		EventUtilities.NotifyAction<object, bool, string>(this.SimulationModeDidCheck, this, state,this.mode1ConfigurationName);
	}

	public void OnSimulationMode2CheckboxChecked(bool state)
	{
		EventUtilities.NotifyAction<object, bool, string>(this.SimulationModeDidCheck, this, state, this.mode2ConfigurationName);
	}

	public void OnToggleMissionPanelClicked()
	{
		// Each panel flips from its own current state, so the two stay opposite only because Start
		// sets them opposite.
		this.standardMissionsPanel.SetActive(!this.standardMissionsPanel.activeInHierarchy);
		this.adHocMissionPanel.SetActive(!this.adHocMissionPanel.activeInHierarchy);
	}

	public void OnStartAdHocMissionClicked()
	{
		EventUtilities.NotifyAction<object>(this.AdHocModeDidStart, this);
	}

	public void OnSubmitNoWindZoneTop(string inputString)
	{
		// Parses only when both fields are non-empty; float.Parse throws FormatException on
		// non-numeric text. A bottom above the top is set to top minus 1, so top 150 and bottom
		// 180 give bottom 149.
		if (this.NoWindZoneBottom != null && this.NoWindZoneBottom != string.Empty && this.NoWindZoneTop != null && this.NoWindZoneTop != string.Empty)
		{
			float top = float.Parse(this.NoWindZoneTop);
			float bottom = float.Parse(this.NoWindZoneBottom);
			if (bottom > top)
			{
				this.noWindZoneBottomInput.value = (top - 1f).ToString();
			}
		}
	}

	public void OnSubmitNoWindZoneBottom(string inputString)
	{
		// Same rule as when the top is submitted: the bottom is pulled down to top minus 1, and
		// neither handler ever changes the top.
		if (this.NoWindZoneBottom != null && this.NoWindZoneBottom != string.Empty && this.NoWindZoneTop != null && this.NoWindZoneTop != string.Empty)
		{
			float top = float.Parse(this.NoWindZoneTop);
			float bottom = float.Parse(this.NoWindZoneBottom);
			if (bottom > top)
			{
				this.noWindZoneBottomInput.value = (top - 1f).ToString();
			}
		}
	}
}
