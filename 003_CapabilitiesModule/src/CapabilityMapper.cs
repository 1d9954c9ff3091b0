/*
 * Turns a list of Capability values into the flat list of SubCapability values they stand for,
 * consuming matched entries from the caller's list as it goes. ExpandCapabilities runs two passes
 * in order. The first is a pair rule that emits one combined sub-capability only when two related
 * password-input capabilities are both present. The second is a table lookup that expands each
 * remaining listed capability into one or more sub-capabilities. Whatever neither pass matched is
 * left behind in the input list, so the caller can see which capabilities went unmapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CapabilitiesModule;

/// <summary>
/// Holds no state; every call builds its own lookup table and works only on the lists it is given.
/// </summary>
static class CapabilityMapper
{
	/// <summary>
	/// Returns a new list, but the argument is modified in place, so a caller that needs its
	/// original contents must pass a copy. Example: given [PASSWORD_INPUT_ON_PC, PASSWORD,
	/// PASSWORD_INPUT_ON_HW] plus one value with no table entry, the result is
	/// [PEG_EXTENDED_ACCESS_LEVEL_PASSWORD, PASSWORD_CIFRATURA, PASSWORD_DECIFRATURA] and the input
	/// shrinks to just the unmatched value.
	/// </summary>
	internal static List<SubCapability> ExpandCapabilities(List<Capability> capabilities)
	{
		if (capabilities == null)
		{
			// A null list fails fast here; an empty list passes and yields an empty result.
			throw new ArgumentNullException("capabilities");
		}
		List<SubCapability> subCapabilities = new List<SubCapability>();
		// The pair pass runs first, so its combined sub-capabilities lead the result and the pair
		// members are gone before the table pass looks at what remains.
		HandleExtendedAccessLevelPassword(capabilities, subCapabilities);
		HandleSimpleCheckList(capabilities, subCapabilities);
		return subCapabilities;
	}

	/// <summary>
	/// Walks the capabilities in their given order, appending each matched capability's
	/// sub-capabilities in table order and removing it from the input.
	/// </summary>
	private static void HandleSimpleCheckList(List<Capability> capabilities, List<SubCapability> subCapabilities)
	{
		Dictionary<Capability, List<SubCapability>> listOfSimpleChecks = CreateSimpleEquivalenceCapabilities();
		// Iterates over a ToList snapshot because removing from the list being enumerated would
		// throw InvalidOperationException. A capability listed twice appears twice in the
		// snapshot, so its sub-capabilities are appended twice and both copies are removed.
		foreach(var capability in capabilities.ToList())
		{
			if (listOfSimpleChecks.ContainsKey(capability))
			{
				subCapabilities.AddRange(listOfSimpleChecks[capability]);
				// Remove takes out only the first remaining equal element, so with duplicates each
				// snapshot visit removes one copy.
				capabilities.Remove(capability);
			}
		}
	}

	/// <summary>
	/// Builds a fresh table on every call, mapping each capability with a plain one-to-one or
	/// one-to-many equivalence to its sub-capabilities. Dictionary.Add throws ArgumentException on
	/// a repeated key, so listing a capability a second time makes every expansion fail.
	/// Capabilities absent from the table, such as the password-input ones handled by the pair
	/// pass, are never consumed here.
	/// </summary>
	private static Dictionary<Capability, List<SubCapability>> CreateSimpleEquivalenceCapabilities()
	{
		Dictionary<Capability, List<SubCapability>> listOfSimpleChecks = new Dictionary<Capability, List<SubCapability>>();
		// PASSWORD is one of the few one-to-many entries: it contributes two sub-capabilities, in
		// this order.
		listOfSimpleChecks.Add(Capability.PASSWORD, new List<SubCapability>() { SubCapability.PASSWORD_CIFRATURA, SubCapability.PASSWORD_DECIFRATURA });
		listOfSimpleChecks.Add(Capability.PASSWORD_WITH_2_SALTS, new List<SubCapability>() { SubCapability.PASSWORD_CIFRATURA_2SALTS });
		listOfSimpleChecks.Add(Capability.KEYPAD, new List<SubCapability>() { SubCapability.KEYPAD_CIFRATURA_CASUALE });
		listOfSimpleChecks.Add(Capability.OCR, new List<SubCapability>() { SubCapability.OCR_CIFRATURA_CASUALE });
		listOfSimpleChecks.Add(Capability.ACCESS_CONTROL, new List<SubCapability>() { SubCapability.ABILITAZIONE_ACCESSO_AL_SISTEMA });
		listOfSimpleChecks.Add(Capability.ACCESS_MODE, new List<SubCapability>() { SubCapability.SETTAGGIO_MODO_ACCESSO_AL_SISTEMA });
		listOfSimpleChecks.Add(Capability.CHANGE_ID, new List<SubCapability>() { SubCapability.ABILITAZIONE_CHANGE_ID });
		listOfSimpleChecks.Add(Capability.CHANGE_PASSWORD, new List<SubCapability>() { SubCapability.ABILITAZIONE_CAMBIO_PASSWORD });
		listOfSimpleChecks.Add(Capability.UNINSTALL, new List<SubCapability>() { SubCapability.UNINSTALL_SW });
		listOfSimpleChecks.Add(Capability.DEVICE_EXPLORER, new List<SubCapability>() { SubCapability.DEVICE_EXPLORER });
		listOfSimpleChecks.Add(Capability.ENCRYPTION_REMOVAL, new List<SubCapability>() { SubCapability.ABILITAZIONE_RIMOZIONE_CIFRATURA });
		listOfSimpleChecks.Add(Capability.FORMAT, new List<SubCapability>() { SubCapability.FORMATTAZIONE_PC_DEVICE });
		listOfSimpleChecks.Add(Capability.TOKEN, new List<SubCapability>() { SubCapability.AUTENTICAZIONE_SMART_CARD });
		listOfSimpleChecks.Add(Capability.SALT_MANAGER, new List<SubCapability>() { SubCapability.SALT_MANAGER });
		// ENCRYPTION expands to four sub-capabilities, appended in the listed order.
		listOfSimpleChecks.Add(Capability.ENCRYPTION, new List<SubCapability>() { SubCapability.ENCRYPTION_CHIAVI, SubCapability.ENCRYPTION_PKCS12, SubCapability.ENCRYPTION_PFX, SubCapability.ENCRYPTION_CERTIFICATI });
		listOfSimpleChecks.Add(Capability.ENCRYPTION_WITH_AUTO_CREATION, new List<SubCapability>() { SubCapability.ENCRYPTION_CHIAVI_CREAZIONE_AUTOMATICA });
		listOfSimpleChecks.Add(Capability.CREAZIONE_PARTIZIONI_CRIPTATE, new List<SubCapability>() { SubCapability.CREAZIONE_PARTIZIONI_CRIPTATE });
		listOfSimpleChecks.Add(Capability.AUTOCREATION_PARTIZIONI_CRIPTATE, new List<SubCapability>() { SubCapability.AUTOCREATION_PARTIZIONI_CRIPTATE });
		listOfSimpleChecks.Add(Capability.EDIT_USB_LOG, new List<SubCapability>() { SubCapability.EDIT_USB_LOG });
		listOfSimpleChecks.Add(Capability.CD_DVD_BURNING, new List<SubCapability>() { SubCapability.CD_DVD_BURN });
		listOfSimpleChecks.Add(Capability.BIOS_PORTS, new List<SubCapability>() { SubCapability.BIOS_PORTS });
		listOfSimpleChecks.Add(Capability.USB_KEY, new List<SubCapability>() { SubCapability.ACCESSO_USB_KEY });
		listOfSimpleChecks.Add(Capability.USB_KEY_TO_FILE, new List<SubCapability>() { SubCapability.ACCESSO_USB_KEY_TO_FILE });
		listOfSimpleChecks.Add(Capability.UPDATE, new List<SubCapability>() { SubCapability.UPDATE });
		listOfSimpleChecks.Add(Capability.KEYDISK, new List<SubCapability>() { SubCapability.KEYDISK });
		listOfSimpleChecks.Add(Capability.KEYDISK_FULL_ADMIN, new List<SubCapability>() { SubCapability.KEYDISK_FULL_ADMIN });
		listOfSimpleChecks.Add(Capability.RECOVER_VOLUME, new List<SubCapability>() { SubCapability.RECOVER_VOLUME });
		listOfSimpleChecks.Add(Capability.PKCS11, new List<SubCapability>() { SubCapability.PKCS11 });
		listOfSimpleChecks.Add(Capability.TESTINA_CBC_1M, new List<SubCapability>() { SubCapability.TESTINA_CBC_1M });
		listOfSimpleChecks.Add(Capability.WAIT_TIME_BASH_FILES, new List<SubCapability>() { SubCapability.WAIT_TIME_BASH_FILES });
		listOfSimpleChecks.Add(Capability.SD_CARD_INSPECTOR, new List<SubCapability>() { SubCapability.SD_CARD_INSPECTOR });
		listOfSimpleChecks.Add(Capability.MICROSD_TEST, new List<SubCapability>() { SubCapability.MICROSD_TEST });
		listOfSimpleChecks.Add(Capability.MICROSD_ALTERNATIVE_SMART_CARD, new List<SubCapability>() { SubCapability.MICROSD_ALTERNATIVE_SMART_CARD });
		listOfSimpleChecks.Add(Capability.PRE_BOOT_USER_NAME, new List<SubCapability>() { SubCapability.PRE_BOOT_USER_NAME });
		listOfSimpleChecks.Add(Capability.PRE_BOOT_CAPTION, new List<SubCapability>() { SubCapability.PRE_BOOT_CAPTION });
		listOfSimpleChecks.Add(Capability.DURESS_PASSWORD, new List<SubCapability>() { SubCapability.DURESS_PASSWORD });
		listOfSimpleChecks.Add(Capability.PORT_COM, new List<SubCapability>() { SubCapability.PORT_COM });
		listOfSimpleChecks.Add(Capability.TOOLS, new List<SubCapability>() { SubCapability.TOOLS });
		listOfSimpleChecks.Add(Capability.WAIT_FOR_ADMIN, new List<SubCapability>() { SubCapability.WAIT_FOR_ADMIN });
		listOfSimpleChecks.Add(Capability.MC_FILE, new List<SubCapability>() { SubCapability.MC_FILE });
		listOfSimpleChecks.Add(Capability.META_CODE, new List<SubCapability>() { SubCapability.META_CODE });
		// RECORD_INPUTS is the widest entry, expanding to six record sub-capabilities.
		listOfSimpleChecks.Add(Capability.RECORD_INPUTS, new List<SubCapability>() { SubCapability.RECORD_KEYPAD, SubCapability.RECORD_KEYPAD_WITH_PASSWORD, SubCapability.RECORD_USB, SubCapability.RECORD_OCR, SubCapability.RECORD_TOKEN, SubCapability.RECORD_SMART_CARD });
		// The sub-capability name differs from the capability name here; the table, not matching
		// names, defines the mapping.
		listOfSimpleChecks.Add(Capability.DATA_BACKUP, new List<SubCapability>() { SubCapability.EXTENDED_BACKUP });
		listOfSimpleChecks.Add(Capability.BACKUP_FIRMWARE, new List<SubCapability>() { SubCapability.BACKUP_FIRMWARE });
		listOfSimpleChecks.Add(Capability.BACKUP_VOLUMES, new List<SubCapability>() { SubCapability.BACKUP_VOLUMES });
		listOfSimpleChecks.Add(Capability.BACKUP_CONFIGURATION, new List<SubCapability>() { SubCapability.BACKUP_CONFIGURATION });
		listOfSimpleChecks.Add(Capability.RESTORE_BACKUP, new List<SubCapability>() { SubCapability.RESTORE_BACKUP });
		listOfSimpleChecks.Add(Capability.AUDIT_LOG, new List<SubCapability>() { SubCapability.AUDIT_LOG });
		listOfSimpleChecks.Add(Capability.EXPORT_LOG, new List<SubCapability>() { SubCapability.EXPORT_LOG });
		listOfSimpleChecks.Add(Capability.USER_MANAGEMENT, new List<SubCapability>() { SubCapability.USER_MANAGEMENT });
		listOfSimpleChecks.Add(Capability.GROUP_MANAGEMENT, new List<SubCapability>() { SubCapability.GROUP_MANAGEMENT });
		listOfSimpleChecks.Add(Capability.REMOTE_MANAGEMENT, new List<SubCapability>() { SubCapability.REMOTE_MANAGEMENT });
		listOfSimpleChecks.Add(Capability.NETWORK_CONFIGURATION, new List<SubCapability>() { SubCapability.NETWORK_CONFIGURATION });
		listOfSimpleChecks.Add(Capability.DEVICE_RESET, new List<SubCapability>() { SubCapability.DEVICE_RESET });
		listOfSimpleChecks.Add(Capability.FACTORY_RESET, new List<SubCapability>() { SubCapability.FACTORY_RESET });
		listOfSimpleChecks.Add(Capability.SECURE_ERASE, new List<SubCapability>() { SubCapability.SECURE_ERASE });
		listOfSimpleChecks.Add(Capability.KEY_EXPORT, new List<SubCapability>() { SubCapability.KEY_EXPORT });
		listOfSimpleChecks.Add(Capability.KEY_IMPORT, new List<SubCapability>() { SubCapability.KEY_IMPORT });
		listOfSimpleChecks.Add(Capability.LICENSE_MANAGEMENT, new List<SubCapability>() { SubCapability.LICENSE_MANAGEMENT });
		listOfSimpleChecks.Add(Capability.PRINTER_PORTS, new List<SubCapability>() { SubCapability.PRINTER_PORTS });
		listOfSimpleChecks.Add(Capability.BLUETOOTH, new List<SubCapability>() { SubCapability.BLUETOOTH });
		listOfSimpleChecks.Add(Capability.WIFI, new List<SubCapability>() { SubCapability.WIFI });
		listOfSimpleChecks.Add(Capability.NFC, new List<SubCapability>() { SubCapability.NFC });
		listOfSimpleChecks.Add(Capability.FINGERPRINT, new List<SubCapability>() { SubCapability.FINGERPRINT });
		listOfSimpleChecks.Add(Capability.PIN_RESET, new List<SubCapability>() { SubCapability.PIN_RESET });
		listOfSimpleChecks.Add(Capability.PASSWORD_POLICY, new List<SubCapability>() { SubCapability.PASSWORD_POLICY });
		listOfSimpleChecks.Add(Capability.SESSION_TIMEOUT, new List<SubCapability>() { SubCapability.SESSION_TIMEOUT });
		listOfSimpleChecks.Add(Capability.SCREEN_LOCK, new List<SubCapability>() { SubCapability.SCREEN_LOCK });
		listOfSimpleChecks.Add(Capability.HIDDEN_VOLUME, new List<SubCapability>() { SubCapability.HIDDEN_VOLUME });
		listOfSimpleChecks.Add(Capability.VOLUME_RESIZE, new List<SubCapability>() { SubCapability.VOLUME_RESIZE });
		listOfSimpleChecks.Add(Capability.READ_ONLY_MODE, new List<SubCapability>() { SubCapability.READ_ONLY_MODE });
		listOfSimpleChecks.Add(Capability.WRITE_PROTECTION, new List<SubCapability>() { SubCapability.WRITE_PROTECTION });
		listOfSimpleChecks.Add(Capability.CLOCK_SYNC, new List<SubCapability>() { SubCapability.CLOCK_SYNC });
		listOfSimpleChecks.Add(Capability.DIAGNOSTICS, new List<SubCapability>() { SubCapability.DIAGNOSTICS });

		return listOfSimpleChecks;
	}

	/// <summary>
	/// Applies two independent pair rules, each of which requires both members of its pair, emits
	/// one combined sub-capability and consumes both members. If only one member of a pair is
	/// present, nothing is emitted and that member stays in the input; the table pass has no entry
	/// for it, so it ends up unmapped.
	/// </summary>
	private static void HandleExtendedAccessLevelPassword(List<Capability> capabilities, List<SubCapability> subCapabilities)
	{
		bool firstChecked = capabilities.Contains(Capability.PASSWORD_INPUT_ON_PC);
		bool secondChecked = capabilities.Contains(Capability.PASSWORD_INPUT_ON_HW);
		// Both flags are read before any removal, so the order of the two capabilities in the
		// input does not matter.
		if (firstChecked && secondChecked)
		{
			subCapabilities.Add(SubCapability.PEG_EXTENDED_ACCESS_LEVEL_PASSWORD);
			// Remove takes out one occurrence each; if a member was listed twice, the second copy
			// remains and is left unmapped.
			capabilities.Remove(Capability.PASSWORD_INPUT_ON_PC);
			capabilities.Remove(Capability.PASSWORD_INPUT_ON_HW);
		}
		// The virtual pair is checked independently of the first pair, so both combined
		// sub-capabilities can be emitted in one call, the non-virtual one first.
		bool thirdChecked = capabilities.Contains(Capability.PASSWORD_INPUT_ON_HW_VIRTUAL);
		bool fourthChecked = capabilities.Contains(Capability.PASSWORD_INPUT_ON_PC_VIRTUAL);
		if (thirdChecked && fourthChecked)
		{
			subCapabilities.Add(SubCapability.PEG_EXTENDED_ACCESS_LEVEL_PASSWORD_VIRTUAL);
			capabilities.Remove(Capability.PASSWORD_INPUT_ON_HW_VIRTUAL);
			capabilities.Remove(Capability.PASSWORD_INPUT_ON_PC_VIRTUAL);
		}
	}
}
