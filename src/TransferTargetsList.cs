/*
 * Keeps the transfer items this device follows and settles its coins against them, and serializes
 * to XML as TransferTargetsList with each entry written as a TransferTargetTag. refreshTags takes
 * a semicolon-separated batch of serialized items. It passes each unclaimed target found in the
 * batch to refreshTag, and turns unclaimed targets missing from the batch into expired copies.
 * refreshTag swaps in the new item data, moves coins between MenuBehaviour.Coins and the target's
 * deposit, and marks the target claimed once the timer passes its expiration. Entries are always
 * matched by TransferItemTag.isTheSame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot("TransferTargetsList")]
[Serializable]
public class TransferTargetsList
{
    [XmlArray("TransferTargetTags")]
    [XmlArrayItem("TransferTargetTag")]
    public List<TransferTargetTag> list = new List<TransferTargetTag>();

    /// <summary>
    /// One followed item plus this device's state for it: coins held back for its bid, whether it
    /// bid, and whether it is settled.
    /// </summary>
    [Serializable]
    public class TransferTargetTag
    {
        /// <summary>
        /// Set by refreshTag once this device is the item's bidder.
        /// </summary>
        public bool offered;
        /// <summary>
        /// Coins already taken from MenuBehaviour.Coins for this device's current bid; reset to
        /// zero when another bidder takes over.
        /// </summary>
        public int deposit;
        /// <summary>
        /// Set when the item expires or drops out of the server batch; refreshTags skips claimed
        /// targets.
        /// </summary>
        public bool claimed;
        /// <summary>
        /// Set by refreshTags only when the item was missing from the batch.
        /// </summary>
        public bool deleted;
        public TransferItemTag transferItemTag = new TransferItemTag();

        public TransferTargetTag()
        {
        }

        public TransferTargetTag(TransferItemTag transferItemTag)
        {
            this.transferItemTag = transferItemTag;
        }
    }

    /// <summary>
    /// Capacity used by isFull and shown as the denominator of the targets count in
    /// TransfersBehaviour.
    /// </summary>
    public static int maxSize = 25;

    public TransferTargetsList()
    {
    }

    public TransferTargetsList(bool clear)
    {
        if (clear)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = new TransferTargetTag();
            }
        }
    }

    public bool isEmpty()
    {
        return list.Count <= 0;
    }

    public bool isFull()
    {
        return list.Count >= maxSize;
    }

    public TransferTargetTag getByTransferItemTag(TransferItemTag tit)
    {
        int i = list.FindIndex(delegate (TransferTargetTag ttt) { return ttt.transferItemTag.isTheSame(tit); });
        // FindIndex gives -1 when nothing matches, so a missing item returns null.
        return i <= -1 ? null : list[i];
    }

    public bool exists(TransferItemTag tit)
    {
        return list.FindIndex(delegate (TransferTargetTag ttt) { return ttt.transferItemTag.isTheSame(tit); }) >= 0;
    }

    public void remove(TransferItemTag tit)
    {
        // When nothing matches, Find returns null and Remove leaves the list unchanged.
        list.Remove(list.Find(delegate (TransferTargetTag ttt) { return ttt.transferItemTag.isTheSame(tit); }));
    }

    public void refreshTags(string stringBuildersString, Timer timer)
    {
        // Empty pieces, such as the one after a trailing ';', are dropped before parsing.
        List<string> stringBuildersList = stringBuildersString.Split(';').ToList();
        stringBuildersList.RemoveAll(string.IsNullOrEmpty);

        List<TransferItemTag> newTransferItemTags = new List<TransferItemTag>();
        foreach (string stringBuilder in stringBuildersList)
        {
            newTransferItemTags.Add(new TransferItemTag(stringBuilder));
        }

        foreach (TransferTargetTag ttt in list)
        {
            if (!ttt.claimed)
            {
                // Item still listed: refresh the target with the server's current data.
                if (newTransferItemTags.FindIndex(delegate (TransferItemTag tit) { return ttt.transferItemTag.isTheSame(tit); }) >= 0)
                {
                    Initializer.savedData.transferTargetsList.refreshTag(newTransferItemTags.Find(delegate (TransferItemTag tit) { return ttt.transferItemTag.isTheSame(tit); }), timer);
                }
                else
                {
                    // Item no longer listed: build an expired copy with the bidder cleared and
                    // both removal flags set, and pass it through refreshTag before closing the
                    // target.
                    int currentBid = ttt.transferItemTag.current_bid;
                    // A nonzero bid is raised one step by PriceRange.increase; a zero bid stays
                    // zero.
                    if (currentBid != 0)
                    {
                        PriceRange.increase(ref currentBid);
                    }

                    TransferItemTag newExpiredTransferItemTag = new TransferItemTag
                    {
                        owner_device_id = ttt.transferItemTag.owner_device_id,
                        transfer_list_index = ttt.transferItemTag.transfer_list_index,
                        fut_card_id = ttt.transferItemTag.fut_card_id,
                        card_id = ttt.transferItemTag.card_id,
                        role_id = ttt.transferItemTag.role_id,
                        nation_id = ttt.transferItemTag.nation_id,
                        league_id = ttt.transferItemTag.league_id,
                        club_id = ttt.transferItemTag.club_id,
                        start_price = ttt.transferItemTag.start_price,
                        current_bid = currentBid,
                        buy_now_price = ttt.transferItemTag.buy_now_price,
                        bidder_device_id = string.Empty,
                        duration = ttt.transferItemTag.duration,
                        expiration_time = ttt.transferItemTag.expiration_time,
                        extra_time = ttt.transferItemTag.extra_time,
                        has_seller_removed = true,
                        has_bidder_claimed = true
                    };
                    Initializer.savedData.transferTargetsList.refreshTag(newExpiredTransferItemTag, timer);

                    // Marked deleted and claimed so later refreshes skip it.
                    ttt.deleted = true;
                    ttt.claimed = true;
                }
            }
        }
    }

    public void refreshTag(TransferItemTag newTransferItemTag, Timer timer)
    {
        // An item not yet followed gets a fresh, empty entry appended to the list.
        TransferTargetTag oldTransferTargetTag = list.Find(delegate (TransferTargetTag ttt) { return ttt.transferItemTag.isTheSame(newTransferItemTag); });
        if (oldTransferTargetTag == null)
        {
            oldTransferTargetTag = new TransferTargetTag();
            list.Add(oldTransferTargetTag);
        }

        int dif = 0;
        // If another bidder has taken over from this device, the old bid is returned to Coins and
        // the deposit is cleared.
        if (newTransferItemTag.bidder_device_id != Initializer.savedData.deviceId)
        {
            if (oldTransferTargetTag.transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
            {
                dif = oldTransferTargetTag.transferItemTag.current_bid; // give back deposit if there's got deposit before

                oldTransferTargetTag.deposit = 0;
            }
        }
        else
        {
            // This device is the bidder, so Coins move by the change in bid. Example: deposit 1000
            // and new bid 1200 give dif -200, so Coins drop by 200 and the deposit becomes 1200.
            dif = oldTransferTargetTag.deposit - newTransferItemTag.current_bid;

            oldTransferTargetTag.deposit = newTransferItemTag.current_bid;
            oldTransferTargetTag.offered = true;
        }
        MenuBehaviour.Coins += dif;

        oldTransferTargetTag.transferItemTag = newTransferItemTag;
        // Claimed once the timer compares past the item's expiration timer; a target that is
        // already claimed is left as is.
        if (!oldTransferTargetTag.claimed && timer.compare(oldTransferTargetTag.transferItemTag.getExpirationTimer()) > 0)
        {
            oldTransferTargetTag.claimed = true;
        }
    }
}
