/*
 * Holds the scene's references to the main controllers behind a static Instance, claimed by the
 * first SuperManager to wake; other scripts reach the controllers through SuperManager.Instance.
 */
using UnityEngine;

public class SuperManager : MonoBehaviour
{
	public static SuperManager Instance;

	public GameController GameController;

	public TouchController TouchController;

	public Gun Gun;

	public Pool Pool;

	public BossController BossController;

	public ScoreManager ScoreManager;

	public GUIManager3D GUIManager;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}
}
