/*
 * Ammo pickup that, when collected, shows a "+amount" popup and then picks a particle effect index
 * and matching HUD animation by its id. An id not listed gets only the popup.
 */
using UnityEngine;

public class PickUpAmmo : PickUp 
{
	public override void Collected (DestructablePlayerCharacter player)
	{
		UICombatText.instance.ShowText(UICombatText.PopUpTypes.ammo, transform.position, "+" + UICombatText.instance.SetNumber(amount));
		
		switch (id)
		{
			case "Ammo_Pistol":
				player.PlayPickUpEffect(1);
		
				UIMovement.instance.ShowAmmoPistol(amount, transform);
				break;
				
			case "Ammo_Assault":
				player.PlayPickUpEffect(2);
	
				UIMovement.instance.ShowAmmoAssault(amount, transform);
				break;
			
			case "Ammo_SMG":
				player.PlayPickUpEffect(3);
	
				UIMovement.instance.ShowAmmoSMG(amount, transform);
				break;
				
			case "Ammo_Shotgun":
				player.PlayPickUpEffect(4);
			
				UIMovement.instance.ShowAmmoShotgun(amount, transform);
				break;
				
			case "Ammo_Pulse":
				player.PlayPickUpEffect(5);
			
				UIMovement.instance.ShowAmmoPulse(amount, transform);
				break;
				
			case "Ammo_Launcher":
				player.PlayPickUpEffect(6);
			
				UIMovement.instance.ShowAmmoLauncher(amount, transform);
				break;
			
			case "Ammo_Grenade":
				player.PlayPickUpEffect(7);
			
				UIMovement.instance.ShowAmmoGrenade(amount, transform);
				break;
		}
	}
}
