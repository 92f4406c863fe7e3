/*
 * Runs a directional input sequence for one player as a coroutine: five random directions are
 * shown as icons, and the player must press them in order, with the current one highlighted. A
 * correct press hides that icon and plays a sound. Any other direction press plays a mistake
 * sound, spawns a miss effect here, shows all icons again and restarts from the first. The
 * coroutine ends after one full sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TorvaLix;

public class DirectionsMinigame : Minigame
{
    const int kDirections = 5;

    [SerializeField]
    private Image[] _icons;


    protected override IEnumerator MinigameCoroutine(Player player)
    {
        int repeats = 0;

        while (repeats < 1)
        {
            // Random.Range with int bounds excludes the upper one, so each entry is 0 to 3: left,
            // down, up or right.
            var directions = new int[kDirections];
            for (int i = 0; i < kDirections; ++i)
            {
                directions[i] = Random.Range(0, 4);
            }

            ShowIcons(_icons, directions);

            for (int i = 0; i < directions.Length; ++i)
            {
                _icons[i].sprite = GetSprite(directions[i], true);

                while (!ButtonPressed(player, directions[i]))
                {
                    if (WrongButtonPressed(player, directions[i]))
                    {
                        AudioManager.PlaySound("Sfx/mistake");
                        var miss = Utils.InstantiatePrefab("Effects/MissEffect");
                        miss.transform.position = transform.position;
                        ShowIcons(_icons, directions);
                        // Resetting i makes the surrounding while wait on the first direction
                        // again; once that is pressed, the for loop moves on to the second.
                        i = 0;
                        _icons[i].sprite = GetSprite(directions[i], true);
                    }

                    yield return null; 
                }

                // Waits one frame after the matching press before the next icon is checked.
                yield return null;
                AudioManager.PlaySound("Sfx/wand_0" + Random.Range(1, 4));
                _icons[i].enabled = false;
            }

            ++repeats;
        }
    }

    bool ButtonPressed(Player player, int direction)
    {
        switch (direction)
        {

            case 0: return player.InputPressLeft;
            case 1: return player.InputPressDown;
            case 2: return player.InputPressUp;
            case 3: return player.InputPressRight;
        }

        return false;
    }


    bool WrongButtonPressed(Player player, int direction)
    {
        for (int i = 0; i < 4; ++i)
        {
            if (i == direction) { continue; }

            if (ButtonPressed(player, i))
            {  return true; }
        }

        return false;
    }
    /// <summary>
    /// This indexes directions by icon, and the coroutine indexes icons by direction, so _icons
    /// needs exactly kDirections entries.
    /// </summary>
    void ShowIcons(Image[] icons, int[] directions)
    {
        for (int i = 0; i < icons.Length; ++i)
        {
            icons[i].sprite = GetSprite(directions[i]);
            icons[i].enabled = true;
        }
    }

    Sprite GetSprite(int direction, bool highlighted = false)
    {
        switch (direction)
        {

            case 0: return Resources.Load<Sprite>("Icons/Left" + (highlighted ? "Highlighted" : string.Empty));
            case 1: return Resources.Load<Sprite>("Icons/Down" + (highlighted ? "Highlighted" : string.Empty));
            case 2: return Resources.Load<Sprite>("Icons/Up" + (highlighted ? "Highlighted" : string.Empty));
            case 3: return Resources.Load<Sprite>("Icons/Right" + (highlighted ? "Highlighted" : string.Empty));
        }

        return null;
    }

}
