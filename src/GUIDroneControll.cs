/*
 * Animates a menu drone shown over the pause and game-over screens. Show raises CommonContainer to
 * the drone's recorded start height, and once that tween ends it lets Update read mouse drags.
 * Hide drops the container to y = -10, deactivates the drone and shield, and sets
 * GUIManager.CanCall again. Dragging spins the drone about its vertical axis and shifts it up or
 * down; releasing sets a zero target angle, so the drone eases back to its start pose with Shield
 * trailing it. Tweens and per-frame motion use unscaled time, so the menu moves regardless of
 * Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GUIDroneControll : MonoBehaviour {

    public Transform Drone;
    public Transform Shield;
    public Transform Floor;
    public Transform CommonContainer;
    public ParticleSystem particles;
    public GameObject[] GameOverPanel;
    public GameObject[] PausePanel;

    private bool        isEnabled;
    private bool        canMove;
    private Vector2     rotationSpeed;
    /// <summary>
    /// Null while the user drags, which gives free rotation; a value means the drone is easing back
    /// toward that Euler angle.
    /// </summary>
    private Vector3?    rotationAngle;
    /// <summary>
    /// Previous pointer position during a drag; it is null at drag start, so the first frame gives
    /// zero speed.
    /// </summary>
    private Vector2?    lastPos;

    private Vector3 startPos;
    private Coroutine hide;

    [Space(10f)]
    public MeshRenderer secondChance;
    public MeshRenderer checkpoint;

    public Color startColor;

    public Color blinkColor = Color.yellow;
    public Color nonActiveColor = Color.gray;

    public MeshRenderer Rating;
    public Text RatingText;

    public float ReturnAngleSpeed = 5f;
    public float YPullSpeed = 3f;
    public float XPullSpeed = 0.1f;
    public float FloorSpeedRotation = 50f;
    public float FlySpeed = 2f;

    private string  SoundDroneName = "MenuDroneIn";
    private string  NameSoundDroneOut = "MenuDroneOut";

	public bool CanTouch = true;

    #region Public_Methods

    public void Show(bool isPause){
        AudioManager.Instance.Play(SoundDroneName);
        AudioManager.Instance.PlayControllable("MenuDroneIDLE",null,true);
        
        // A pending reward shows the rating marker in blinkColor with a "+N" label, e.g. "+3" for
        // a reward of 3.
        if (GameState.RewardToGet > 0)
		{
            Rating.material.color = blinkColor;
            RatingText.text = "+" + GameState.RewardToGet;
		}
		else
		{
            Rating.material.color = startColor;
            RatingText.text = string.Empty;
		}

        foreach (var item in PausePanel)
        {
			item.SetActive(isPause);
        }
        foreach (var item in GameOverPanel)
        {
            item.SetActive(!isPause);

            // Until the second chance is used, its marker pulses in colour and scale with endless
            // yoyo loops; Hide kills these loops and restores startColor and unit scale.
            if (!GameState.InvokedSecondChance)
            {
				secondChance.material.DOColor(blinkColor, 0.5f).SetUpdate(true).SetLoops(int.MaxValue, LoopType.Yoyo).
                      SetEase(Ease.InOutBounce);

                secondChance.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(int.MaxValue, LoopType.Yoyo).
                       SetUpdate(true).SetEase(Ease.Linear);
            }
            else
            {
                secondChance.material.color = nonActiveColor;
            }

			if (GamePorgressSaver.LevelCheckpoint == 1)
			{
                checkpoint.material.color = nonActiveColor;
			}
			else
            {
                checkpoint.material.color = startColor;
            }
		}

        Shield.gameObject.SetActive(true);
        Drone.gameObject.SetActive(true);

        lastPos = null;
        isEnabled = true;

        CommonContainer.DOKill();
        // canMove stays false until the container has risen, so drags during the entry animation
        // are ignored.
        CommonContainer.DOMoveY(startPos.y, 1f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete((() =>
        {
            canMove = true;
        }));

    }

    public void Hide()
    {
        AudioManager.Instance.Play(NameSoundDroneOut);
        AudioManager.Instance.Stop("MenuDroneIDLE");
        ChooseRotation(true);

        isEnabled = false;
        canMove = false;

        CommonContainer.DOKill();
        CommonContainer.DOMoveY (-10f, 1f).SetUpdate(true).SetEase(Ease.OutSine).OnComplete((() =>
        {
            Drone.gameObject.SetActive(false);
            Shield.gameObject.SetActive(false);

            secondChance.transform.DOKill();
            secondChance.material.DOKill();

            secondChance.material.color = startColor;
			secondChance.transform.localScale = Vector3.one;

            SuperManager.Instance.GUIManager.CanCall = true;

        }));
    }

    #endregion


    #region Private_Methods
    /// <summary>
    /// Ends a drag by clearing lastPos. toZero forces a zero target; otherwise a missing target
    /// becomes zero and an existing one is kept.
    /// </summary>
    void ChooseRotation(bool toZero = false)
    {
        lastPos = null;

        if (toZero)
        {
            rotationAngle = Vector3.zero;
            return;
        }

        if (!rotationAngle.HasValue)
        {
            rotationAngle = new Vector3(0, 0, 0);
        }
    }

    #endregion

    #region DefaultMethods

    // Update is called once per frame
    void Update () {

        if (isEnabled)
        {
            if (canMove)
            {
                GetTouch();
                RotateDrone();
            }

            RotateFloor();
            SimulateBreathe();
            // Advances the particles by hand with unscaled time, children included and without
            // restarting, so they keep playing while time is scaled to zero.
            particles.Simulate(Time.unscaledDeltaTime, true, false);
        }

    }

    private void Awake()
    {
        // startPos is the point Show rises to and RotateDrone pulls back to. The container is
        // parked at y = -10, the same spot Hide sends it. startColor is taken from the
        // second-chance material so Hide can restore it.
        startPos = Drone.transform.position;
        Vector3 pos = startPos;
        pos.y = -10;
        CommonContainer.position = pos;

        startColor = secondChance.material.color;
    }

    private void Start(){
    }

	#endregion

    #region Drone_Interaction

    private void GetTouch()
    {
		if (!CanTouch)
		{
			return;
		}
		
        if (Input.GetMouseButtonDown(0))
        {
            // Pressing clears the target angle, so RotateDrone switches to free drag mode.
            rotationAngle = null;
            rotationSpeed = Vector2.zero;
        }

        if (Input.GetMouseButton(0))
        {
            Vector2 currPos = Input.mousePosition;

            if (lastPos.HasValue)
            {
                // Speed is the pointer's pixel movement since the last frame; moving from
                // (100,200) to (120,195) gives (20,-5).
                rotationSpeed = currPos - lastPos.Value;
            }
            else
            {
                rotationSpeed = Vector2.zero;
            }

            lastPos = currPos;
        }

        if (Input.GetMouseButtonUp(0))
        {
            ChooseRotation();
        }
    }

    private void RotateDrone()
    {
        if (!rotationAngle.HasValue)
        {
            // With YPullSpeed 3 and a 0.016 s frame, a 20-pixel horizontal move turns the drone
            // -0.96 degrees about Y, and a -5-pixel vertical move translates it by -0.005 units.
            Drone.Rotate(Vector2.down * rotationSpeed.x * YPullSpeed * Time.unscaledDeltaTime);
            Drone.Translate(Vector3.up * rotationSpeed.y * 0.001f);
        }
        else
        {
            Drone.localRotation = Quaternion.Lerp(Drone.localRotation, Quaternion.Euler(rotationAngle.Value), Time.unscaledDeltaTime * ReturnAngleSpeed);
            Drone.position = Vector3.Lerp(Drone.position, startPos, Time.unscaledDeltaTime * 2f);
        }

        // Shield follows the drone's rotation and position with its own lerp rates, so it lags
        // slightly behind.
        Shield.localRotation = Quaternion.Lerp(Shield.localRotation, Drone.localRotation, Time.unscaledDeltaTime *7f);
        Shield.position = Vector3.Lerp(Shield.position, Drone.position, Time.unscaledDeltaTime * 5f);
    }

    private void RotateFloor(){
        Floor.Rotate(Vector3.up * FloorSpeedRotation * Time.unscaledDeltaTime);
    }

    private void SimulateBreathe(){
        var pos = Drone.transform.position;

        // PingPong(t*0.01, 0.01) climbs from 0 to 0.01 over one second and falls back over the
        // next, so each frame adds between +0.005 and -0.005 to the height.
        pos.y += 0.005f - Mathf.PingPong(Time.unscaledTime*0.01f, 0.01f);

        Drone.position = pos;
    }

    #endregion

}
