/*
 * Spawns shots from pooled ammo at spawn_point_ammo and limits their rate: ordinary shots through
 * the enabledFire flag, special shots through the button's interactable state. createShot is
 * public and does nothing while enabledFire is false, and createSpecialShot is wired to the
 * special button in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class shootControler : MonoBehaviour
{
    public spawnPlace spawnPlace;

    public Button shootSpecialButton;
    public GameObject poo;
    public GameObject shootSpecialButtonSprite;
    public Transform spawn_point_ammo;

    private Color specialButtonColor;

    public bool enabledFire;

    public float yield_deactivate;
    public float yield_deactivate_special;

    void Awake()
    {
        spawnPlace = spawnPlace.GetComponent<spawnPlace>();
        shootSpecialButton = shootSpecialButton.GetComponent<Button>();
        shootSpecialButton.onClick.AddListener(createSpecialShot);

        // Color is a struct, so this is a copy; the coroutine edits its alpha and then writes it
        // back to the renderer.
        specialButtonColor = shootSpecialButtonSprite.GetComponent<SpriteRenderer>().color;
    }

    public void createShot()
    {
        if (enabledFire)
        {
            GameObject ammoCurrent = spawnPlace.newAmmo();
            ammoCurrent.transform.position = new Vector2(spawn_point_ammo.transform.position.x, spawn_point_ammo.transform.position.y);
            ammoCurrent.gameObject.SetActive(true);
            // Clears enabledFire for yield_deactivate seconds. For example, a shot fired at t=0
            // with a 0.5 cooldown blocks the next shot until t=0.5.
            StartCoroutine("CoroutineDisable");
        }
    }

    void createSpecialShot()
    {
        GameObject ammoCurrent = spawnPlace.newAmmoSpecial();
        ammoCurrent.transform.position = new Vector2(spawn_point_ammo.transform.position.x, spawn_point_ammo.transform.position.y);
        ammoCurrent.gameObject.SetActive(true);
        StartCoroutine("CoroutineDisableSpecial");
    }

    IEnumerator CoroutineDisable()
    {
        enabledFire = false;
        yield return new WaitForSeconds(yield_deactivate);
        enabledFire = true;
    }

    IEnumerator CoroutineDisableSpecial()
    {
        // The button is dimmed to half alpha and cannot be clicked during the cooldown, then both
        // are restored.
        shootSpecialButton.interactable = false;
        specialButtonColor.a = 0.5f;
        shootSpecialButtonSprite.GetComponent<SpriteRenderer>().color = specialButtonColor;
        yield return new WaitForSeconds(yield_deactivate_special);
        specialButtonColor.a = 1f;
        shootSpecialButtonSprite.GetComponent<SpriteRenderer>().color = specialButtonColor;
        shootSpecialButton.interactable = true;
    }
}
