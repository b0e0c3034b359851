/*
 * Wraps one ticket as a JSON table and reads its camelCase keys on every property access through
 * the base opt helpers. parseList turns a JSON object with a tickets array into a list of these
 * objects. It returns an empty list when the text does not decode to an object or has no tickets
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace QuaviNex
{
    public class Ticket : PluginObjectBase
    {
		public const int TICKET_NEXT_PURCHASE_NOT_ALLOWED = 0;
		/// <summary>
		/// AllowNextPurchase returns one of these two codes, and it falls back to 0 (not allowed)
		/// when optInt uses its default.
		/// </summary>
		public const int TICKET_NEXT_PURCHASE_ALLOWED = 1;
		
		public Ticket( string json ) : base (json){}        
		/// <summary>
		/// parseList uses this constructor so that each decoded element is wrapped directly,
		/// without being re-encoded to text.
		/// </summary>
		public Ticket( Hashtable jsonData ) : base (jsonData){}

		public string AmenityLabel {
			get { return optString("amenityLabel", string.Empty); }
		}
		
		public string TicketStartDatetime {
			get { return optString("ticketStartDatetime", string.Empty); }
		}
		
		public string TicketEndDatetime {
			get { return optString("ticketEndDatetime", string.Empty); }
		}
		
		public int AllowNextPurchase {
			get { return optInt("allowNextPurchase", 0); }
		}
		
		public int ValidDays {
			get { return optInt("validDays", 0); }
		}
        
        public static List<Ticket> parseList(string json) {
			List<Ticket> vTicketList = new List<Ticket>();
			Hashtable jsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
			if (jsonData != null && jsonData.ContainsKey("tickets"))
			{
                // Any exception in this block is swallowed, for example a tickets value that is
                // not an array or an element that is not an object. The list then keeps only the
                // tickets added before the failure.
                try
                {
                    ArrayList tickets = jsonData["tickets"] as ArrayList;
                    Debug.Log(jsonData.ToString());
                    foreach (Hashtable item in tickets)
                        vTicketList.Add(new Ticket(item));
                }
                catch (Exception)
                {
                }
            }
			return vTicketList;
		}
    }
}
