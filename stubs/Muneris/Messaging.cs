// Stand-in for the Muneris SDK's messaging and virtual items: bundle messages handed in by Messages.Deliver reach the
// registered receivers, and their acknowledgments reach the registered acknowledgment callbacks.
using System.Collections.Generic;
using UnityEngine;
using Muneris.Virtualitem;

namespace Muneris.Messaging
{
	public interface IReceiveVirtualItemBundleMessageCallback : ICallback
	{
		void onReceiveVirtualItemBundleMessage(VirtualItemBundleMessage message);
	}

	public interface ISendVirtualItemBundleAcknowledgmentCallback : ICallback
	{
		void onSendVirtualItemBundleAcknowledgment(VirtualItemBundleAcknowledgment acknowledgment, VirtualItemBundleAcknowledgment outboxAcknowledgment, CallbackContext callbackContext, MunerisException exception);
	}

	public static class Messages
	{
		static readonly List<VirtualItemBundleMessage> _Pending = new List<VirtualItemBundleMessage>();

		/// <summary>
		/// A virtual-item bundle message arrives from the service; it waits until a receiver is registered.
		/// </summary>
		public static VirtualItemBundleMessage Deliver(string text, params (string itemId, int quantity, VirtualItemType type)[] items)
		{
			List<VirtualItemAndQuantity> list = new List<VirtualItemAndQuantity>();
			foreach (var it in items)
				list.Add(new VirtualItemAndQuantity(new VirtualItem(it.itemId, it.type), it.quantity));
			VirtualItemBundleMessage message = new VirtualItemBundleMessage(text, new VirtualItemBundle(list));
			Debug.Log("MESSAGE " + text + " " + string.Join(",", list));
			_Pending.Add(message);
			DeliverPending();
			return message;
		}

		internal static void DeliverPending()
		{
			IReceiveVirtualItemBundleMessageCallback[] receivers = Callbacks.Of<IReceiveVirtualItemBundleMessageCallback>();
			if (receivers.Length == 0 || _Pending.Count == 0)
				return;
			VirtualItemBundleMessage[] messages = _Pending.ToArray();
			_Pending.Clear();
			foreach (VirtualItemBundleMessage m in messages)
				foreach (IReceiveVirtualItemBundleMessageCallback cb in receivers)
					cb.onReceiveVirtualItemBundleMessage(m);
		}
	}

	public class VirtualItemBundleMessage
	{
		readonly string _Text;
		readonly VirtualItemBundle _Bundle;
		internal bool acknowledged;

		internal VirtualItemBundleMessage(string text, VirtualItemBundle bundle)
		{
			_Text = text;
			_Bundle = bundle;
		}

		public string getText()
		{
			return _Text;
		}

		public VirtualItemBundle getVirtualItemBundle()
		{
			return _Bundle;
		}

		public SendVirtualItemBundleAcknowledgmentCommand sendAcknowledgment()
		{
			return new SendVirtualItemBundleAcknowledgmentCommand(this);
		}
	}

	/// <summary>A message is acknowledged once; a second acknowledgment fails.</summary>
	public class SendVirtualItemBundleAcknowledgmentCommand
	{
		readonly VirtualItemBundleMessage _Message;

		internal SendVirtualItemBundleAcknowledgmentCommand(VirtualItemBundleMessage message)
		{
			_Message = message;
		}

		public void execute()
		{
			MunerisException error = _Message.acknowledged ? new MunerisException("Message already acknowledged") : null;
			_Message.acknowledged = true;
			VirtualItemBundleAcknowledgment ack = new VirtualItemBundleAcknowledgment(_Message);
			foreach (ISendVirtualItemBundleAcknowledgmentCallback cb in Callbacks.Of<ISendVirtualItemBundleAcknowledgmentCallback>())
				cb.onSendVirtualItemBundleAcknowledgment(ack, ack, new CallbackContext(), error);
		}
	}

	public class VirtualItemBundleAcknowledgment
	{
		readonly VirtualItemBundleMessage _Message;

		internal VirtualItemBundleAcknowledgment(VirtualItemBundleMessage message)
		{
			_Message = message;
		}

		public VirtualItemBundleMessage getMessage()
		{
			return _Message;
		}
	}
}

namespace Muneris.Virtualitem
{
	public enum VirtualItemType
	{
		Consumable,
		NonConsumable
	}

	public class VirtualItem
	{
		readonly string _Id;
		readonly VirtualItemType _Type;

		internal VirtualItem(string id, VirtualItemType type)
		{
			_Id = id;
			_Type = type;
		}

		public VirtualItemType getType()
		{
			return _Type;
		}

		public override string ToString()
		{
			return _Id + "(" + _Type + ")";
		}
	}

	public class VirtualItemAndQuantity
	{
		readonly VirtualItem _Item;
		readonly int _Quantity;

		internal VirtualItemAndQuantity(VirtualItem item, int quantity)
		{
			_Item = item;
			_Quantity = quantity;
		}

		public VirtualItem getVirtualItem()
		{
			return _Item;
		}

		public int getQuantity()
		{
			return _Quantity;
		}

		public override string ToString()
		{
			return _Item + "x" + _Quantity;
		}
	}

	public class VirtualItemBundle
	{
		readonly List<VirtualItemAndQuantity> _Items;

		internal VirtualItemBundle(List<VirtualItemAndQuantity> items)
		{
			_Items = items;
		}

		public List<VirtualItemAndQuantity> getVirtualItemAndQuantities()
		{
			return _Items;
		}
	}
}
