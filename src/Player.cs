/*
 * Holds the player's weapon and inventory. Weapons are built from a prefab loaded from Resources
 * and placed under the parent's CardFrame child, and the inventory loads on Start.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Weapon weapon;
    public Inventory inventory;
    private Weapon weaponTemplate;

    private void Awake()
    {
        weaponTemplate = Resources.Load("Prefabs/Weapon", typeof(Weapon)) as Weapon;
        inventory = GetComponent<Inventory>();
    }

    private void Start()
    {
        inventory.LoadInventory();
    }

    //Additional is for misc weapon attributes, like burn or gemify
    public void GainWeapon(int value, string id, string additional = "", bool overrideCurrent = false)
    {
        // Keeps the current weapon unless the new value is higher or the override is set. For
        // example, holding 5 and gaining 5 or 3 does nothing, while gaining 6 replaces it.
        if (weapon && weapon.GetValue() >= value && !overrideCurrent)
            return;

        if (weapon)
            Destroy(weapon.gameObject);

        var _gameState = GameObject.Find("GameState").GetComponent<GameState>();
        _gameState.SendSignal("OnGainWeapon(" + id + ")");

        weapon = Instantiate(weaponTemplate, transform.parent.Find("CardFrame"));
        weapon.SetValue(value);
        weapon.SetWeaponImage(id);
        weapon.id = id;

        // Only the exact strings "burn" and "gemify" set a flag; any other value adds nothing.
        if (additional == "burn")
            weapon.burn = true;
        if (additional == "gemify")
            weapon.gemify = true;
    }

    /// <summary>
    /// A weapon with value 0 still counts; only having no weapon or a negative value returns false.
    /// </summary>
    public bool HasWeapon()
    {
        if (weapon && weapon.GetValue() >= 0)
            return true;
        return false;
    }
}
