/*
 * Creates ticketCount FreeGiftCoin objects under a hidden parent. explodeTickets shows the parent,
 * picks a count scaled from the amount and sends that many coins toward walletTarget over two
 * frames. It then waits a fixed estimate and fires the explodeComplete callback. setup must run
 * before explodeTickets, which indexes the list it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Ellavex;

using System;

public class TicketExplosionController : MonoBehaviour
{
	public Transform ticketParent;
	public Transform walletTarget;
	public GameObject giftTicketPrefab;

	public int ticketCount = 50;

	public List<FreeGiftCoin> tickets = new List<FreeGiftCoin>();

	public System.Action explodeComplete;

	private float explosionTime;

	public void setup()
	{
		for(int i = 0; i < ticketCount; i++)
		{
			GameObject ticketGameObject = Instantiate<GameObject>(giftTicketPrefab, ticketParent);
		
			ticketGameObject.transform.localPosition = Vector3.zero;

			tickets.Add(ticketGameObject.GetComponent<FreeGiftCoin>());
		}

		enableParent(false);

		FreeGiftCoin giftCoinTicket = giftTicketPrefab.GetComponent<FreeGiftCoin>();
		// The wait is 1.75 s of fixed padding plus the prefab's explosion time scaled by 1.1, its
		// return time and its random duration tweak.
		explosionTime = 0.25f + 1.1f * giftCoinTicket.explosionTime + 1.5f + giftCoinTicket.returnTime + giftCoinTicket.randomDurationTweak;
	}

	public void reset()
	{
		for(int i = 0; i < tickets.Count; i++)
		{
			tickets[i].reset();
		}
	}

	public void enableParent(bool enable)
	{
		MDebug.Log("TicketExplosionController enableParent(): " + enable);
	
		ticketParent.gameObject.SetActive(enable);
	}

	public IEnumerator explodeTickets(int amount)
	{
		enableParent(true);

		//map 1 - 250 to amount of tickets with an min and a max
		int totalCount = (int)MathfExtensions.MapClamped(amount, 1, 250, 5, ticketCount);

		// An amount below 5 is used as is, so 3 shows 3 rather than the mapped minimum of 5.
		// Amounts of 250 or more show all ticketCount coins.
		if(amount < 5)
		{
			totalCount = amount;
		}

		MDebug.Log("Explode tickets total count: " + totalCount + "; amount: " + amount);

		// Half the coins explode now and the rest on the next frame; for example, 7 splits into 3
		// then 4.
		int firstCount = totalCount / 2;

		for(int i = 0; i < firstCount; i++)
		{
			tickets[i].explode(walletTarget, false, true);
		}
		AnimationHelper.playOnNextFrame(this, delegate() 
			{
				for(int i = firstCount; i < totalCount; i++)
				{					
					tickets[i].explode(walletTarget, false, true);
				}
			});

		yield return new WaitForSeconds(explosionTime);

		// The callback is cleared afterwards, so each assignment fires at most once. The change
		// notification is posted only when a callback was set.
		if(explodeComplete != null)
		{
			MDebug.Log("Explode complete");
			explodeComplete.Invoke();

			NotificationServer.instance.postNotification("PlayerGoldenTicketsDidChange", null);
		}

		explodeComplete = null;
	}
}
