/*
 * Immutable pairing of an attachment with the requirement for crafting it; both properties are set
 * once in the constructor.
 */
using UnityEngine;
using Mech.Data;

public class CraftItemData
{
	public EquippableAttachment EquippableAttachment { get; private set; }
	public CraftRequirement Requirement { get; private set; }

	public CraftItemData(EquippableAttachment attachment, CraftRequirement requirement) {
		this.EquippableAttachment = attachment;
		this.Requirement = requirement;
	}
}
