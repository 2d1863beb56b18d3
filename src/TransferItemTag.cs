/*
 * Parses one transfer listing from a slash-separated record into public fields. It answers whether
 * the listing has a bid, what the standing price is, what its identity is, and when it expires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TransferItemTag {

  public string owner_device_id;
  public int transfer_list_index;
  public int fut_card_id;
  public int card_id;
  public int role_id;
  public int nation_id;
  public int league_id;
  public int club_id;
  public int start_price;
  public int current_bid;
  public int buy_now_price;
  /// <summary>
  /// The constructor overwrites this with the record's own bidder field.
  /// </summary>
  public string bidder_device_id = string.Empty;
  public int duration;
  public string expiration_time;
  public int extra_time;
  public bool has_seller_removed;
  public bool has_bidder_claimed;

  public TransferItemTag() { }
  public TransferItemTag(string builder) {
    // Field order: 0 owner, 1 slot index, 2 to 7 card, role, nation, league and club ids, 8 start
    // price, 9 current bid, 10 buy-now price, 11 bidder, 12 duration, 13 expiration, 14 and 15
    // flags, and an optional 16 extra time. A record with fewer than 16 parts throws.
    List<string> tags = builder.Split(new char[] { '/' }).ToList();
    owner_device_id = tags[0];
    transfer_list_index = System.Convert.ToInt32(tags[1]);
    fut_card_id = System.Convert.ToInt32(tags[2]);
    card_id = System.Convert.ToInt32(tags[3]);
    role_id = System.Convert.ToInt32(tags[4]);
    nation_id = System.Convert.ToInt32(tags[5]);
    league_id = System.Convert.ToInt32(tags[6]);
    club_id = System.Convert.ToInt32(tags[7]);
    start_price = System.Convert.ToInt32(tags[8]);
    // An empty bid field leaves current_bid at 0, which is read as no bid.
    if (!string.IsNullOrEmpty(tags[9])) current_bid = System.Convert.ToInt32(tags[9]);
    buy_now_price = System.Convert.ToInt32(tags[10]);
    bidder_device_id = tags[11];
    duration = System.Convert.ToInt32(tags[12]);
    expiration_time = tags[13];
    if (tags.Count > 16) extra_time = System.Convert.ToInt32(tags[16]);
    // Any value other than "0" sets the flag.
    if (tags[14] != "0") has_seller_removed = true;
    if (tags[15] != "0") has_bidder_claimed = true;
  }

  public bool thereIsABid() {
    return !(current_bid == 0);
  }

  public int getActualBid() {
    // With no bid, the start price stands, so start 500 with bid 0 gives 500.
    if (thereIsABid()) {
      return current_bid;
    } else {
      return start_price;
    }
  }

  public bool isTheSame(TransferItemTag tit) {
    return owner_device_id == tit.owner_device_id && transfer_list_index == tit.transfer_list_index && expiration_time == tit.expiration_time && duration == tit.duration;
  }

  // The listing's identity as the server takes it: owner ("" for none), index, expiration time and duration.
  public string getIdentityString() {
    return owner_device_id + "/" + transfer_list_index + "/" + expiration_time + "/" + duration;
  }

  public Timer getExpirationTimer() {
    // The expiry is the stored time moved later by extra_time seconds.
    return new Timer(expiration_time, extra_time);
  }

}
