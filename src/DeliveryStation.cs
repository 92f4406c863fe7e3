/*
 * Delivery point where a bird waits for a requested item and flies off once a player hands it
 * over. QueueRequest records the wanted id, shows the scroll sprite and animation, and displays
 * the request UI after a short delay. Interact, allowed only when the held item matches that id,
 * clears the request, attaches the item to the bird, tweens the bird to a random point and adds
 * one to GameController's potion count. The bird object is destroyed when its flight tween
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using TorvaLix;
using UnityEngine;
using UnityEngine.UI;

public class DeliveryStation : Station
{
    /// <summary>
    /// INVALID means no request is queued; HasRequestQueued is exactly this test.
    /// </summary>
    private Item.IdType _requestType = Item.IdType.INVALID;

    [SerializeField] private RequestUi _requestUi;

    public GameObject Bird;

    public bool HasRequestQueued()
    {
        return _requestType != Item.IdType.INVALID;
    }
    protected virtual void Start()
    {
        _renderer.enabled = false;
    }

    /// <summary>
    /// The Bird field, not the bird argument, is what gets animated and flipped, so the caller must
    /// have assigned the same object to Bird first. The bird faces opposite to the scroll sprite's
    /// flipX.
    /// </summary>
    public void QueueRequest(Item.IdType idType, GameObject bird)
    {
        _requestType = idType;
        _renderer.enabled = true;
        GetComponent<Animator>().Play("Scroll", 0, 0);
        StartCoroutine(DoShowRequest(idType));
        if (Bird != bird)
        {
            Debug.LogError("What?");
        }
        Bird.GetComponent<Animator>().Play("Crow_Idle");
        Bird.GetComponent<SpriteRenderer>().flipX = !_renderer.flipX;
    }

    /// <summary>
    /// Shows the request UI 0.4 seconds after the scroll animation starts.
    /// </summary>
    private IEnumerator DoShowRequest(Item.IdType idType)
    {
        yield return new WaitForSeconds(0.4f);
        _requestUi.ShowRequest(idType);
    }

    public override bool CanInteract(Player player)
    {
        return player.HeldItem != null && player.HeldItem.Id == _requestType;
    }

    public override void Interact(Player player)
    {
        _requestType = Item.IdType.INVALID;
        _requestUi.Hide();
        _renderer.enabled = false;

        // The flight takes three seconds with an ease-in. Bird is passed as the completion
        // argument, so Finish still receives that object after the field is cleared below.
        var pos = RandomBirdPosition();
        LeanTween.move(Bird, pos, 3.0f).setEaseInQuad().setOnComplete(this.Finish, Bird);
        Bird.GetComponent<Animator>().Play("Crow", 0, 0);
        // The bird faces its direction of travel, flipped when the target lies to its left.
        Bird.GetComponent<SpriteRenderer>().flipX = pos.x < Bird.transform.position.x;
        // Integer Random.Range excludes 4, so one of crow_01 to crow_03 plays.
        AudioManager.PlaySound(string.Format("Sfx/crow_0{0}", UnityEngine.Random.Range(1, 4)));
        AudioManager.PlaySound("Sfx/cauldrondone");
        GameController.Instance.PotionCount++;
        // The delivered item becomes a child of the bird and travels with it. It sits on the side
        // the bird faces, tilted 45 degrees toward it and scaled to 0.8, in the bird's local
        // space.
        player.HeldItem.transform.position = Bird.transform.position;
        player.HeldItem.transform.parent = Bird.transform;
        if (Bird.GetComponent<SpriteRenderer>().flipX)
        {
            player.HeldItem.transform.localPosition = new Vector3(18.4f, -23f, 0f);
            player.HeldItem.transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
            player.HeldItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {
            player.HeldItem.transform.localPosition = new Vector3(-18.4f, -23f, 0f);
            player.HeldItem.transform.localRotation = Quaternion.Euler(0f, 0f, -45f);
            player.HeldItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        player.HeldItem.GetComponent<SpriteRenderer>().flipX = Bird.GetComponent<SpriteRenderer>().flipX;
        player.HeldItem = null;

        var fx = Utils.InstantiatePrefab("Effects/BigPoof");
        fx.transform.position = this.transform.position - new Vector3(0f, 30f, 0f);
        // Bird is cleared, so a new bird object must be assigned to it before the next
        // QueueRequest.
        Bird = null;
    }

    private void Finish(object bird)
    {
        var go = bird as GameObject;
        Destroy(go);
    }

    /// <summary>
    /// Integer Random.Range(0, 4) yields 0 to 3, so one of the four cases always returns, and every
    /// target shares y = -620.
    /// </summary>
    private Vector3 RandomBirdPosition()
    {
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
            return new Vector3(0.0f, -620.0f, 0.0f);
            case 1:
            return new Vector3(333.0f, -620.0f, 0.0f);
            case 2:
            return new Vector3(666.0f, -620.0f, 0.0f);
            case 3:
            return new Vector3(1000.0f, -620.0f, 0.0f);
        }
        return new Vector3();
    }
}
