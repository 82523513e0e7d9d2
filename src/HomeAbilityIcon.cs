/*
 * An AbilityIcon subclass that adds only an empty public constructor.
 */
using UnityEngine;

public class HomeAbilityIcon : AbilityIcon 
{
	public HomeAbilityIcon()
	{

	}
}
