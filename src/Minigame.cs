using System.Collections;
using UnityEngine;

/// <summary>
/// A task a locked player plays at a station; onDone runs once the game's coroutine has ended.
/// </summary>
public abstract class Minigame : MonoBehaviour
{
    public void StartGame(Player player, System.Action onDone)
    {
        StartCoroutine(RunGame(player, onDone));
    }

    protected abstract IEnumerator MinigameCoroutine(Player player);

    private IEnumerator RunGame(Player player, System.Action onDone)
    {
        IEnumerator game = MinigameCoroutine(player);
        while (game.MoveNext())
        {
            yield return game.Current;
        }
        onDone();
    }
}
