/*
 * Keeps the pause button usable only between a Cyclos birth event and the next death event. It
 * starts non-interactive, is enabled in onCyclosBorn, and is disabled again in onCyclosJustDied.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : GameEntity
{
    private Button button = null;


    public PauseButton()
    {
    }

    protected override void Start()
    {
        base.Start();

        button = GetComponent<Button>();
        if (button == null)
        {
            Debug.LogError("PauseButton: Failed to find button component");
        }
        button.interactable = false;
    }

    protected override void onCyclosBorn()
    {
        base.onCyclosBorn();
        button.interactable = true;
    }

    protected override void onCyclosJustDied(
        GameObject responsibleObject, MechanicType responsibleMechanicType)
    {
        base.onCyclosJustDied(responsibleObject, responsibleMechanicType);

        button.interactable = false;
    }
}
