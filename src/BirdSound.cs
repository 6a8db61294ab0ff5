/*
 * Plays the bird's sound effects on this object's AudioSource. Each effect method fires its own
 * clip with PlayOneShot, so quick repeats such as fly and score can overlap.
 */
using UnityEngine;

public class BirdSound : Singleton<BirdSound> 
{
	public AudioClip fly;
	public AudioClip score;
	public AudioClip hit;
	public AudioClip eat;
	public AudioClip die;
	public AudioClip falling;
	public AudioClip hitHero;
	public AudioClip smooth;
	public AudioClip achievement;
	public AudioClip buy;

	public void SoundAchievement()
	{
		audio.PlayOneShot(achievement);
	}

	public void SoundFly()
	{
		audio.PlayOneShot(fly);
	}

	public void SoundSmooth()
	{
		audio.PlayOneShot(smooth);
	}

	public void SoundScore()
	{
		audio.PlayOneShot(score);
	}

	public void SoundHit()
	{
		audio.PlayOneShot(hit);
	}
	
	public void SoundEat()
	{
		audio.PlayOneShot(eat);
	}

	public void SoundDie()
	{
		audio.PlayOneShot(die);
	}
	
	public void SoundFalling()
	{
		audio.PlayOneShot(falling);
	}

	public void SoundHitHero()
	{
		audio.PlayOneShot(hitHero);
	}
	
	public void SoundBuy()
	{
		audio.PlayOneShot(buy);
	}	

	/// <summary>
	/// Plays and stops the clip assigned to the AudioSource itself, not any of the effect clips
	/// above.
	/// </summary>
	public void SoundCalc()
	{
		audio.Play();
	}

	public void Stop()
	{
		audio.Stop();
	}
}
