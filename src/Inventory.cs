using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds the player's weapons and armor as lists of shared definition objects. p_TotalEncumberance
/// is stored only and is never recalculated here.
/// </summary>
public class Inventory
{
    #region member variables

    // Field to store the total encumberance of all the weapons and armor held in the player's inventory
    private int m_TotalEncumberance;
    #endregion member variables

    #region properties
    public int p_TotalEncumberance
    {
        get { return m_TotalEncumberance; }
        set { m_TotalEncumberance = value; }
    }
    #endregion properties

    public List<Weapon> m_MainWeaponInventory = new List<Weapon>();
    public List<Armor> m_MainArmorInventory = new List<Armor>();

    public Inventory()
    {
    }

    private void AddWeaponToWeaponInventory(Weapon anWeapon)
    {
        // This method adds the passed in weapon to the weapon inventory

        m_MainWeaponInventory.Add(anWeapon);
    }
    /// <summary>
    /// Removes only the last matching entry, so duplicates of the same weapon come off one per
    /// call. An unknown name does nothing.
    /// </summary>
    private void DropWeaponFromWeaponInventory(string aWeaponName)
    {
        // This method gets rid of the weapon aWeaponName from the weapons inventory

        // Go backwards because when you remove an item, the memory compacts and your
        // ..indexes may get messed up
        for (int k = m_MainWeaponInventory.Count - 1; k >= 0; k--)
        {
            // If we found the weapon we are looking for, dump it
            if (m_MainWeaponInventory[k].p_WeaponName == aWeaponName)
            {
                // The break stops the loop after one removal, so the backwards order mainly
                // decides which duplicate goes.
                m_MainWeaponInventory.RemoveAt(k);
                break;
            }
        }
    }
    private void AddArmorToArmorInventory(Armor anArmor)
    {
        // This method adds the passed in armor to the armor inventory

        m_MainArmorInventory.Add(anArmor);

    }
    private void DropArmorFromArmorInventory(string anArmorName)
    {
        // This method gets rid of the armor anArmorName from the items inventory

        // Go backwards because when you remove an item, the memory compacts and your
        // ..indexes may get messed up
        for (int k = m_MainArmorInventory.Count - 1; k >= 0; k--)
        {
            if (m_MainArmorInventory[k].p_ArmorName == anArmorName)
            {
                m_MainArmorInventory.RemoveAt(k);
                break;
            }
        }

    }

    /// <summary>
    /// The placeholder items "No Armor" and "Hands" are never stored. They are checked first,
    /// before the weapon list lookup, because "Hands" can match a default weapon.
    /// </summary>
    public void AddItemToInventory(string sItemToAdd)
    {
        // This method adds weapons and armor to their respective inventory, everything else is ignored

        // if the item is 'No Armor' or 'Hands', then skip the check, it is a custom item
        if (sItemToAdd.Equals("No Armor") || sItemToAdd.Equals("Hands"))
        {
            return;
        }

        // These are the only two types of items we need to store, everything else, we 
        // ..throw away, but we can keep track of encumberance, so we need THIS object
        bool bIsWeapon = Weapon.IsWeapon(sItemToAdd);
        bool bIsArmor = Armor.IsArmor(sItemToAdd);

        // Check if we found something
        if (!bIsWeapon && !bIsArmor)
        {
            Log.WriteToLog("***Error: Cannot determine if item is Armor or Weapon to add to Inventory!");
        }
        // A weapon
        else if (bIsWeapon)
        {
            AddWeaponToWeaponInventory(Weapon.ReturnWeaponFromString(sItemToAdd));
        }
        // An armor
        else 
        {
            AddArmorToArmorInventory(Armor.ReturnArmorFromString(sItemToAdd));
        }
    }

    public void DropItemFromInventory(string sItemToDrop)
    {
        // This method removes an existing weapon from the m_MainWeapon or m_MainArmor inventory list

        // These are the only two types of items we need to store, everything else, we 
        // ..throw away, but we can keep track of encumberance, so we need THIS object
        bool bIsWeapon = Weapon.IsWeapon(sItemToDrop);
        bool bIsArmor = Armor.IsArmor(sItemToDrop);

        // Check if we found something
        if (!bIsWeapon && !bIsArmor)
        {
            Log.WriteToLog("***Error: Cannot determine if item is Armor or Weapon to remove from Inventory!");
        }
        // A weapon
        else if (bIsWeapon)
        {
            DropWeaponFromWeaponInventory(sItemToDrop);
        }
        // An armor
        else
        {
            DropArmorFromArmorInventory(sItemToDrop);
        }
    }

    /// <summary>
    /// The copy shares both lists with the original, so adding or dropping items on either object
    /// changes both.
    /// </summary>
    public Inventory Clone()
    {
        // This method creates a copy of the Inventory object and returns it.

        Inventory newGlobalInventory = new Inventory();

        // Copy the member variables
        newGlobalInventory.m_TotalEncumberance = m_TotalEncumberance;
        newGlobalInventory.m_MainWeaponInventory = m_MainWeaponInventory;   // Don't call clone here, just copy ref
        newGlobalInventory.m_MainArmorInventory = m_MainArmorInventory;     // Don't call clone here, just copy ref

        return newGlobalInventory;
    }
}
