/*
 * Checks the scene around the board: the menu bomb swap on play, the timed backdrop cycle with its
 * fade plane, the hidden flag object, the particle effects that remove themselves, and the debris
 * with the orbiting camera. Each test starts a round through SceneTest and then steps time with
 * Host.Run, Host.Frame or Do("wait …"), so the expected values depend on those durations.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void PlaySwapsTheMenuBombOnceAndItGoesOff()
	{
		StartRound();
		Assert.Equal( scene.menu.transform.position.ToString(), Named( "MenuBomb(Clone)" ).Single().transform.position.ToString() );
		Do( "play" );
		// The second play is ignored, leaving exactly one ActiveBomb.
		Do( "play" );
		Assert.Empty( Named( "MenuBomb(Clone)" ) );
		GameObject objBomb = Named( "ActiveBomb(Clone)" ).Single();
		Assert.True( objBomb.renderer.material.color.r > 0 && objBomb.transform.localScale.x > 1 );
		Assert.Empty( Named( "Menu" ) );

		// Within 0.3 s the active bomb is gone, and the explosion sits 0.5 above the menu
		// position.
		Do( "wait 0.3" );
		Assert.True( objBomb == null );
		Assert.Equal( ( scene.menu.transform.position + new Vector3( 0, 0.5f, 0 ) ).ToString(), Named( "Explosion(Clone)" ).Single().transform.position.ToString() );
	}

	[Fact]
	public void TheBackdropCyclesUntilPlay()
	{
		string[] astrNames = { "Desert(Clone)", "Forest(Clone)", "Snow(Clone)" };
		StartRound();
		int iShown = System.Array.FindIndex( astrNames, strName => Named( strName ).Single().activeSelf );
		// The start index is 0 or 1, so iShown + 1 is still inside astrNames.
		Assert.InRange( iShown, 0, 1 );
		Host.Run( 0.1f );
		Assert.Equal( 0, scene.fadePlane.renderer.material.color.a );

		// after its 2 s the plane fades in, the next one shows, and the plane fades out
		Host.Run( 2.4f );
		// At 2.5 s the plane is halfway through its fade in.
		Assert.InRange( scene.fadePlane.renderer.material.color.a, 0.4f, 0.6f );
		Host.Run( 0.6f );
		// By 3.1 s the next backdrop is the only active one.
		Assert.True( Named( astrNames[iShown + 1] ).Single().activeSelf );
		Assert.Single( astrNames, strName => Named( strName ).Single().activeSelf );
		Host.Run( 1.6f );
		Assert.Equal( 0, scene.fadePlane.renderer.material.color.a );

		// After play the cycle stops: six more seconds change neither backdrop nor plane.
		Do( "play" );
		Host.Run( 6 );
		Assert.True( Named( astrNames[iShown + 1] ).Single().activeSelf );
		Assert.Equal( 0, scene.fadePlane.renderer.material.color.a );
	}

	[Fact]
	public void TheFlagObjectHidesAtStart()
	{
		StartRound();
		Assert.False( scene.flag.activeSelf );
	}

	[Fact]
	public void EffectsPlayAMomentAndRemoveThemselves()
	{
		StartRound();
		GameObject objExplosion = (GameObject)Object.Instantiate( scene.explosion );
		ParticleSystem[] aobjParts = objExplosion.transform.GetComponentsInChildren<ParticleSystem>();
		// The parts do not emit when made and start within two frames.
		Assert.All( aobjParts, objPart => Assert.False( objPart.enableEmission ) );
		Host.Frame();
		Host.Frame();
		Assert.All( aobjParts, objPart => Assert.True( objPart.enableEmission && objPart.IsAlive( true ) ) );
		// Children are removed after 1.6 s, and the explosion itself one frame later.
		Host.Run( 1.6f );
		Assert.Equal( 0, objExplosion.transform.GetChildCount() );
		Host.Frame();
		Assert.True( objExplosion == null );

		// with OnlyDeactivate the parts stay, hidden, and so does the explosion
		foreach ( CFX_AutoDestructShuriken objAuto in scene.explosion.transform.GetComponentsInChildren<CFX_AutoDestructShuriken>() )
			objAuto.OnlyDeactivate = true;
		objExplosion = (GameObject)Object.Instantiate( scene.explosion );
		Host.Run( 2.0f );
		Assert.Equal( 2, objExplosion.transform.GetChildCount() );
		Assert.All( objExplosion.transform.GetComponentsInChildren<ParticleSystem>(), objPart => Assert.False( objPart.gameObject.activeSelf ) );
	}

	[Fact]
	public void DebrisTurnsAndFliesAndTheCameraOrbits()
	{
		StartRound();
		GameObject objDebris = (GameObject)Object.Instantiate( scene.debris );
		Host.Frame();
		Vector3 v3Angles = objDebris.transform.eulerAngles;
		// After one frame the debris has a yaw in (0, 360] and no pitch or roll.
		Assert.True( v3Angles.x == 0 && v3Angles.z == 0 && v3Angles.y > 0 && v3Angles.y <= 360 );
		Vector3 v3Before = objDebris.transform.position;
		Vector3 v3Camera = scene.camera.transform.position;
		Host.Frame();
		Assert.NotEqual( v3Before.ToString(), objDebris.transform.position.ToString() );
		Assert.True( objDebris.transform.position.y < v3Before.y );
		Assert.NotEqual( v3Camera.ToString(), scene.camera.transform.position.ToString() );
		// The camera moves but keeps its distance to the level to three decimals, so it orbits.
		Assert.Equal( Distance( v3Camera ), Distance( scene.camera.transform.position ), 3 );
	}

	/// <summary>
	/// Euclidean distance from v3Point to the level's position.
	/// </summary>
	private float Distance( Vector3 v3Point )
	{
		Vector3 v = v3Point - scene.level.transform.position;
		return (float)System.Math.Sqrt( v.x * v.x + v.y * v.y + v.z * v.z );
	}
}
