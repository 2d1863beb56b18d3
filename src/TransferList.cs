/*
 * Keeps a fixed number of XML-serialized slots for cards put up for transfer, and each slot can
 * carry the latest listing record fetched for it. A slot's id is its array index. refreshTag uses
 * that index to match a server record to its slot, and credits coins at most once per slot after
 * the listing ends.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[System.Xml.Serialization.XmlRootAttribute("TransferList")]
public class TransferList {

	[System.Serializable]
	public class TransferListTag {

		public int futCardId = -1;
		public TransferItemTag transferItemTag;
		/// <summary>
		/// False marks a free slot. After deserialization, free slots may also be null.
		/// </summary>
		public bool hasBeenCreated;
		public bool claimed;
		public int id;

		public TransferListTag() { }
		public TransferListTag(FUTCard futCard, int index) {
			futCardId = futCard.id;
			hasBeenCreated = true;
			// id must equal the slot index, because remove and clear index the array with it.
			id = index;
		}
	}

	public static int size = 20;
	[XmlArray("TransferListTags")]
	[XmlArrayItem("TransferListTag")]
	public TransferListTag[] list = new TransferListTag[size];

	public TransferList() { }

	public TransferList(bool clear) {
		if (clear) {
			for (int i = 0; i < list.Length; i++) { list[i] = new TransferListTag(); }
		}
	}

	public void checkAndFix() {
		if (list.Length != size) {
			// Resize truncates the array or pads it with nulls, and the nulls are then replaced
			// with free slots. An array already of the right length is left unchanged.
			System.Array.Resize(ref list, size);
			for (int i = 0; i < list.Length; i++) { if (list[i] == null) { list[i] = new TransferListTag(); } }
		}
	}

	public bool isEmpty() {
		return !Array.Exists(list, tlt => tlt != null && tlt.hasBeenCreated);
	}

	public bool isFull() {
		return !Array.Exists(list, tlt => tlt == null || !tlt.hasBeenCreated);
	}

  public int getQuantity() {
    return Array.FindAll(list, tlt => tlt != null && tlt.hasBeenCreated).Length;
  }

  public bool thereIsOneTagged() {
    return Array.Exists(list, tlt => tlt != null && tlt.transferItemTag != null);
  }

	public void insert(FUTCard futCard) { 
		if (!isFull()) {
			int index = Array.FindIndex(list, tlt => tlt == null || !tlt.hasBeenCreated);
			// When the list is full, insert does nothing and the card is not placed.
			list[index] = new TransferListTag(futCard, index);
		}
	}

	public void remove(TransferListTag tlt) {
		// The fresh slot has id 0 until a later insert sets it.
		list[tlt.id] = new TransferListTag();
	}

	public void clear(TransferListTag tlt) {
		list[tlt.id].claimed = false;
		list[tlt.id].transferItemTag = null;
	}

	public void refreshTag(TransferItemTag transferItemTag) { 
		TransferListTag tlt = Array.Find(list, t => t != null && t.id == transferItemTag.transfer_list_index);
		tlt.transferItemTag = transferItemTag;
    TransferItemTag tit = tlt.transferItemTag;
    if (!tlt.claimed) {
      // Pays out when the shared clock is past the expiry or the bid has reached the buy-now
      // price. The payout is 19/20 of the bid with integer division, so a bid of 999 yields 949.
      // Setting claimed stops the same slot from being paid twice.
      if (TransferListOverviewBehaviour.timer.compare(tit.getExpirationTimer()) > 0 || tit.current_bid == tit.buy_now_price) {
        MenuBehaviour.Coins += (tit.current_bid * 19 / 20);
        tlt.claimed = true;
      }
    }
	}

}
