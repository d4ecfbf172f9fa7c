/*
 * Shows a card enlarged for a limited time: DisplayBigCard loads the card by id into BigCard,
 * activates the panel and starts a coroutine that waits the given seconds and then deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigCardPanel : MonoBehaviour
{
    public CardDisplay BigCard;
    public bool Displaying => gameObject.activeSelf;

    public void DisplayBigCard(int id, float duration = 1)
    {
        BigCard.ChangeCard(CardDatabase.CompleteCardList.GetCard(id));
        gameObject.SetActive(true);
        // A new request cancels any pending hide, so the full duration restarts. The panel is
        // activated first because a coroutine cannot start on an inactive object.
        StopAllCoroutines();
        StartCoroutine(DisplayingBigCard(duration));
    }

    IEnumerator DisplayingBigCard(float duration)
    {
        print("Displaying card: " + BigCard.Card.Title);
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}
