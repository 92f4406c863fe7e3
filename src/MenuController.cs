/*
 * Runs the title menu as a small state machine. Each frame, UpdateInputs turns both players' axes
 * into edge-triggered presses, and UpdateState labels the choice texts for the current state and
 * shows only the needed ones. Selection then wraps, and the colours and bat-wing markers follow
 * the highlighted choice. Interact presses go through HandleInteract, which advances the state,
 * writes the co-op and minigame flags into Settings, and finally calls StartLevel. State and
 * selection are static, so they keep their values when this component is destroyed or the menu is
 * loaded again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TorvaLix;

public class MenuController : MonoBehaviour
{
	enum State
	{
		Init,
		Main,
		Controls,
		ControlsSingle,
		ControlsMulti,
		GameType,
		Levels
	}

	bool _starting = false;
	[SerializeField] GameObject _choiceParent;
	Text[] _choices;
	/// <summary>
	/// Count of visible choices for the current state, rewritten every frame by UpdateState and
	/// used as the modulus when wrapping the selection.
	/// </summary>
	int _numChoices = 2;
	[NonSerialized] public bool InputUp, InputDown, InputLeft, InputRight;
	[NonSerialized] public bool InputPressInteract, InputPressJump, InputPressLeft, InputPressUp, InputPressDown, InputPressRight;

	/// <summary>
	/// Starts at Init, the first enum value, on the first load.
	/// </summary>
	static State state;
	static int _selectedChoice = 0;

	[SerializeField] Image _leftBatWing;
	[SerializeField] Image _rightBatWing;

	[SerializeField] GameObject _controls;
	[SerializeField] GameObject _controlsSingle;
	[SerializeField] GameObject _controlsMulti;

	void ConstructMenuController()
	{
		_choices = _choiceParent.GetComponentsInChildren<Text>();
	}

    void Awake()
    {
		ConstructMenuController();
    }

    void Start()
    {
		// Restores normal time speed on entry, whatever value it held before.
		Time.timeScale = 1;

		AudioManager.PlayMusic("Music/levelmusic_A", true);
    }

	void Update()
	{
		UpdateInputs();
		// UpdateState runs before the wrap below, so _numChoices already matches the state being
		// shown.
		UpdateState();

		_controls.SetActive(state == State.Controls);
		_controlsSingle.SetActive(state == State.ControlsSingle);
		_controlsMulti.SetActive(state == State.ControlsMulti);

		// Init and the controls screens have a single choice, so up and down are ignored there.
		if (state != State.Init && state != State.Controls && state != State.ControlsSingle && state != State.ControlsMulti)
		{
			if (InputPressUp)
			{
				_selectedChoice--;
				AudioManager.PlaySound($"Sfx/wand_0{UnityEngine.Random.Range(1, 4)}");
			}
			if (InputPressDown)
			{
				_selectedChoice++;
				AudioManager.PlaySound($"Sfx/wand_0{UnityEngine.Random.Range(1, 4)}");
			}
		}
		// At most one step past either end is possible per frame, and adding _numChoices first
		// keeps the value non-negative. With 5 choices, pressing up from 0 gives (-1 + 5) % 5 = 4,
		// the Back entry, and pressing down from 4 gives 10 % 5 = 0.
		_selectedChoice = (_selectedChoice + _numChoices) % _numChoices;

		for (int i = 0; i < _choices.Length; i++)
		{
			if (i == _selectedChoice)
			{
				_choices[i].color = new Color(1, 1, 1);
			}
			else
			{
				_choices[i].color = new Color(0.5254902f, 0.6392157f, 0.7490196f);
			}
		}

		// Each marker sits 20 units beyond half the selected text's width, on its side of the
		// text.
		_leftBatWing.transform.position = _choices[_selectedChoice].transform.position - new Vector3(_choices[_selectedChoice].rectTransform.sizeDelta.x / 2 + 20, 0);
		_rightBatWing.transform.position = _choices[_selectedChoice].transform.position + new Vector3(_choices[_selectedChoice].rectTransform.sizeDelta.x / 2 + 20, 0);

		if (state == State.Init)
		{
			_leftBatWing.enabled = false;
			_rightBatWing.enabled = false;
		}
		else
		{
			_leftBatWing.enabled = true;
			_rightBatWing.enabled = true;
		}


		if (InputPressInteract)
		{
			HandleInteract();
		}
	}

	void HandleInteract()
	{
		AudioManager.PlaySound($"Sfx/wand_0{UnityEngine.Random.Range(1, 4)}");

		switch (state)
		{
			// Init jumps straight to mode selection, skipping Main.
			case State.Init:
				ChangeState(State.GameType);
				break;
			case State.Main:
				if (_selectedChoice == 0)
				{
					ChangeState(State.GameType);
				}
				break;
			case State.Controls:
				ChangeState(State.Main);
                break;
			case State.GameType:
				// Co-op also turns minigames on and single-player turns them off, so
				// BottleStation's path follows the chosen mode.
				if (_selectedChoice == 0)
                {
					Settings.CoopEnabled = true;
					Settings.MinigamesEnabled = true;
					ChangeState(State.ControlsMulti);
                }
                if (_selectedChoice == 1)
                {
					Settings.CoopEnabled = false;
					Settings.MinigamesEnabled = false;
					ChangeState(State.ControlsSingle);
                }
				if (_selectedChoice == 2)
				{
					ChangeState(State.Main);
				}
				break;
			case State.ControlsMulti:
				ChangeState(State.Levels);
				break;
			case State.ControlsSingle:
				ChangeState(State.Levels);
				break;
			case State.Levels:
                if (_selectedChoice == 0)
                {
					StartLevel("Level1-1");
                }
				if (_selectedChoice == 1)
				{
					StartLevel("Level1-3");
				}
				if (_selectedChoice == 2)
				{
					StartLevel("Level1-4");
				}
				if (_selectedChoice == 3)
				{
					StartLevel("Level1-5");
				}
				if (_selectedChoice == 4)
				{
					ChangeState(State.GameType);
					// Going back preselects the mode currently stored in Settings: 0 for co-op, 1
					// for single-player.
					_selectedChoice = Settings.CoopEnabled ? 0 : 1;
				}
				break;
		}
	}

	/// <summary>
	/// The parameter shadows the static field, hence the qualified assignment. Every change resets
	/// the selection to the first choice.
	/// </summary>
	void ChangeState(State state)
	{
		MenuController.state = state;
		_selectedChoice = 0;
	}

	/// <summary>
	/// Texts are rewritten every frame, not only when the state changes. The Levels state needs at
	/// least five Text children under _choiceParent.
	/// </summary>
	void UpdateState()
	{
		switch (state)
		{
			case State.Init:
				_choices[0].text = "Press Space";
				_numChoices = 1;
                break;
            case State.Controls:
                _choices[0].text = string.Empty;
                _numChoices = 1;
                break;
            case State.ControlsSingle:
                _choices[0].text = string.Empty;
                _numChoices = 1;
                break;
            case State.ControlsMulti:
                _choices[0].text = string.Empty;
                _numChoices = 1;
                break;
            case State.Main:
                _choices[0].text = "Start Game";
                _numChoices = 1;
                break;
            case State.GameType:
				_choices[0].text = "Co-op Mode";
				_choices[1].text = "Single-player Mode";
				_numChoices = 2;
                break;
            case State.Levels:
                _choices[0].text = "Level 1";
				_choices[1].text = "Level 2";
				_choices[2].text = "Level 3";
				_choices[3].text = "Level 4";
				_choices[4].text = "Back";
				_numChoices = 5;
				break;
		}
		
		for (int i = 0; i < _choices.Length; i++)
		{
			if (i >= _numChoices)
			{
				_choices[i].gameObject.SetActive(false);
            }
            else
			{
                _choices[i].gameObject.SetActive(true);
			}
		}

        if (state == State.Init)
        {
			// Makes the prompt blink. The sine is positive half the time, with a period of 2π/6 ≈
			// 1.05 s of unscaled time.
			_choices[0].gameObject.SetActive(Mathf.Sin(Time.unscaledTime * 6) > 0);
        }
    }

	/// <summary>
	/// Each press flag is computed from the previous frame's held flag before that flag is
	/// overwritten, so it is true only on the first frame an axis crosses zero. Swapping the two
	/// groups of lines would stop presses from ever registering. Negative y counts as up, either
	/// player's stick works, and Return also confirms.
	/// </summary>
	void UpdateInputs()
	{
		InputPressLeft = (Input.GetAxis("p0x") < 0 || Input.GetAxis("p1x") < 0) && !InputLeft;
		InputPressRight = (Input.GetAxis("p0x") > 0 || Input.GetAxis("p1x") > 0) && !InputRight;
		InputPressUp = (Input.GetAxis("p0y") < 0 || Input.GetAxis("p1y") < 0) && !InputUp;
		InputPressDown = (Input.GetAxis("p0y") > 0 || Input.GetAxis("p1y") > 0) && !InputDown;
		InputLeft = Input.GetAxis("p0x") < 0 || Input.GetAxis("p1x") < 0;
		InputRight = Input.GetAxis("p0x") > 0 || Input.GetAxis("p1x") > 0;
		InputUp = Input.GetAxis("p0y") < 0 || Input.GetAxis("p1y") < 0;
		InputDown = Input.GetAxis("p0y") > 0 || Input.GetAxis("p1y") > 0;
		InputPressInteract = Input.GetButtonDown("p0interact") || Input.GetButtonDown("p1interact") || Input.GetKeyDown(KeyCode.Return);
	}

	void FixedUpdate()
	{

	}

	public void StartLevel(string level)
	{
		// Disabling the component stops Update, so presses during the transition can't start a
		// second level or change the menu.
		enabled = false;
		SceneTransitioner.Transition(level, 1.0f);
	}
}
