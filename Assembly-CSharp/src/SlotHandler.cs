/*
 * Keeps the local registry of slots and links them to the SmartFoxServer room variable named by
 * SFSCommand.SLOT. Add loads each new slot from that room variable, or from its default, and then
 * records it by name. ReceiveUpdateFromSFS walks the registry and brings each slot in line with
 * the room's data. Slots call SendSlotToSFS to push their state as an extension request, and the
 * two event methods let listeners react to style and option changes.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class SlotHandler
{
    public delegate void StyleChangedEvent(ISlot slot);
    public delegate void OptionChangedEvent(ISlot slot);
    public event StyleChangedEvent OnStyleChanged;
    public event OptionChangedEvent OnOptionChanged;

    private const string STYLE_KEY = "s";
    private const string OPTION_KEY = "o";

    /// <summary>
    /// Keyed by slot name. The first slot registered under a name is kept; later slots with that
    /// name are logged and left out, although they have already been loaded.
    /// </summary>
    private Dictionary<string, ISlot> localSlotLibrary = new Dictionary<string, ISlot>();

    public Dictionary<string, ISlot> SlotLibrary
    {
        get
        {
            return localSlotLibrary;
        }
    }

    public void Add(ISlot slot)
    {
        // The slot is loaded before it is stored, so its load events fire while it is not yet in
        // the registry.
        CheckRoomVar(slot);
        CheckLocalDictionary(slot);
    }

    private void CheckRoomVar(ISlot slot)
    {
        ISFSObject roomVar = GetRoomVar();

        // Room data for a slot sits under its name as an inner object, with "s" for the style ID
        // and "o" for the option; with no entry, the slot loads its default ID at option 0.
        if (roomVar.ContainsKey(slot.Name))
        {
            ISFSObject parsedSlot = roomVar.GetSFSObject(slot.Name);
            slot.LoadObject(parsedSlot.GetUtfString(STYLE_KEY), parsedSlot.GetInt(OPTION_KEY));
        }
        else
        {
            slot.LoadObject(slot.DefaultObjectID);
        }
    }

    private void CheckLocalDictionary(ISlot slot)
    {
        if (!localSlotLibrary.ContainsKey(slot.Name))
        {
            localSlotLibrary.Add(slot.Name, slot);
        }
        else
        {
            UnityEngine.Debug.Log("trying to add duplicate slot. " + slot.Name + " already exists in the local dictionary");
        }
    }

    public void SendSlotToSFS(ISlot slot)
    {
        ISFSObject dataToSend = slot.GetSFSObject(); ;

        Global.SendExtensionRequest(SFSCommand.SLOT, dataToSend);
    }

    /// <summary>
    /// Handles each registered slot that has room data. A different style ID reloads the object,
    /// passing the room's option when it differs from the current one and the current option
    /// otherwise; the same style ID only changes the option, and only when it differs. Local D1
    /// with option 0 against room D1 with option 1 switches to option 1, while local D1 against
    /// room D2 with the same option reloads as D2.
    /// </summary>
    public void ReceiveUpdateFromSFS()
    {
        ISFSObject updatedSlots = GetRoomVar();

        foreach (KeyValuePair<string, ISlot> entry in SlotLibrary)
        {
            if (updatedSlots.ContainsKey(entry.Value.Name))
            {
                ISFSObject slotContent = updatedSlots.GetSFSObject(entry.Value.Name);
                if (entry.Value.CurrentObject.ObjectID != slotContent.GetUtfString(STYLE_KEY))
                {
                    if (entry.Value.CurrentObject.CurrentOption != slotContent.GetInt(OPTION_KEY))
                    {
                        entry.Value.LoadObject(slotContent.GetUtfString(STYLE_KEY), slotContent.GetInt(OPTION_KEY));
                    }
                    else
                    {
                        entry.Value.LoadObject(slotContent.GetUtfString(STYLE_KEY), entry.Value.CurrentObject.CurrentOption);
                    }
                }
                else
                {
                    if (entry.Value.CurrentObject.CurrentOption != slotContent.GetInt(OPTION_KEY))
                    {
                        entry.Value.ChangeStyleOption(slotContent.GetInt(OPTION_KEY));
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the room variable is missing, an empty object is returned, so callers' ContainsKey
    /// checks simply find no slots.
    /// </summary>
    public ISFSObject GetRoomVar()
    {
        ISFSObject roomVar = new SFSObject();

        if (Global.SimulationRoom.ContainsVariable(SFSCommand.SLOT))
        {
            roomVar = Global.SimulationRoom.GetVariable(SFSCommand.SLOT).GetSFSObjectValue();
        }
        else
        {
            UnityEngine.Debug.Log("SlotHandler.sfsGetSlotsRoomVar() did not find the slot SFS room variable");
        }

        return roomVar;
    }

    public void SendStyleChangedMessage(ISlot slot)
    {
        if(OnStyleChanged != null)
        {
            OnStyleChanged(slot);
        }
    }

    public void SendOptionChangedMessage(ISlot slot)
    {
        if(OnOptionChanged != null)
        {
            OnOptionChanged(slot);
        }
    }
}
