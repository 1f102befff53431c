/*
 * Carries out a role's visible and audible reactions. Facial parts change by shifting the texture
 * offset on each part's material, props and named objects are shown or hidden through their
 * renderers, particle effects start and stop by name, and voice and sound effects play through two
 * AudioSources gated by the playSE setting. Named objects are found as the role's own name, an
 * underscore and the given name. A speech bubble and a win or lose card are hidden again by a
 * 3-second coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using mygame.framework;

public class RoleEvents : MonoBehaviour {	
	
	//眼睛、鼻子、嘴
	public GameObject _l_eye;
	public GameObject _r_eye;
	public GameObject _nose;
	public GameObject _mouth;
		
	//剑棒槌
	public Transform jbc;

	//语音
	public AudioSource _audio;
	//音效
	public AudioSource _se;
		
	//消息
	public Transform bubble;
	public Transform bubble_icon;
	
	public GameObject win;
	public GameObject lose;
	
	private static Dictionary<string,int> cz;
	
	//表情偏移
	float[,] face_arr = new float[,]{
		{0, 0},{0.125f, 0},{0.25f, 0},{0.375f, 0},{0.5f, 0},{0.625f, 0},{0.75f, 0},{0.875f, 0},
		{0, -0.25f},{0.125f, -0.25f},{0.25f, -0.25f},{0.375f, -0.25f},{0.5f, -0.25f},{0.625f, -0.25f},{0.75f, -0.25f},{0.875f, -0.25f},
		{0, -0.5f},{0.125f, -0.5f},{0.25f, -0.5f},{0.375f, -0.5f},{0.5f, -0.5f},{0.625f, -0.5f},{0.75f, -0.5f},{0.875f, -0.5f}
	};
	
	void Start () {
	
		// This throws in Start if either the bubble's LookAtTarget or the object named ARCamera is
		// missing.
		bubble.GetComponent<LookAtTarget>().target = GameObject.Find("ARCamera").transform;
		
	}
	
	
	void Update () {
	
	}
	
	/*****显示隐藏******/
	
	public void showJBC(){
		if(jbc != null){
			jbc.renderer.enabled = true;
		}
	}
	
	public void hideJBC(){
		if(jbc != null){
			jbc.renderer.enabled = false;
		}
	}
	
	/*
		显示脸部表情
	*/
	
	public void changeLEye(int face_id){
		// face_id indexes a 24-entry offset table of 3 rows by 8 columns, with x stepping by 0.125
		// and y by -0.25; face_id 9 gives (0.125, -0.25), and ids outside 0 to 23 throw
		// IndexOutOfRangeException.
		Vector2 offset = new Vector2(face_arr[face_id,0],face_arr[face_id,1]);
		_l_eye.renderer.material.SetTextureOffset("_MainTex",offset);
	}
	
	public void changeREye(int face_id){
		Vector2 offset = new Vector2(face_arr[face_id,0],face_arr[face_id,1]);
		_r_eye.renderer.material.SetTextureOffset("_MainTex",offset);
	}
	
	public void changeNose(int face_id){
		Vector2 offset = new Vector2(face_arr[face_id,0],face_arr[face_id,1]);
		_nose.renderer.material.SetTextureOffset("_MainTex",offset);
	}
	
	public void changeMouth(int face_id){
		Vector2 offset = new Vector2(face_arr[face_id,0],face_arr[face_id,1]);
		_mouth.renderer.material.SetTextureOffset("_MainTex",offset);
	}
	
	public void playSound(AudioClip clip){
		
		// The previous voice is stopped before its clip is replaced; the new clip plays only when
		// playSE is on, so voice and sound effects share one switch.
		if(_audio.clip != null){
			_audio.Stop();
		}
		//播放语音
		_audio.clip = clip;
		
		if(Singleton<SystemSettingModel>.Instance.playSE){
			_audio.PlayOneShot(_audio.clip);
		}
	}
	
	public void playSE(AudioClip clip){
		
		if(_se.clip != null){
			_se.Stop();
		}
		
		_se.clip = clip;
		
		if(Singleton<SystemSettingModel>.Instance.playSE){
			_se.PlayOneShot(_se.clip);
		}
		
	}
	
	/*
		播放特效
	*/
	public void startEffect(string name){
		// Example: for a role named R and the name hit, this looks up R_hit; a missing object or
		// ParticleSystem is silently ignored.
		GameObject effect = GameObject.Find(gameObject.name+"_"+name);
		if(effect != null){
			ParticleSystem particle = effect.GetComponent<ParticleSystem>();
			if(particle != null){
				// Plays only when stopped, so a running effect is not restarted;
				// startEffectContinuous calls Play without that check.
				if(particle.isStopped){
					particle.Play();
				}
			}
		}
	}
	
	public void startEffectContinuous(string name){
		GameObject effect = GameObject.Find(gameObject.name+"_"+name);
		if(effect != null){
			ParticleSystem particle = effect.GetComponent<ParticleSystem>();
			if(particle != null){
				particle.Play();
			}
		}
	}
	
	public void stopEffect(string name){
		GameObject effect = GameObject.Find(gameObject.name+"_"+name);
		if(effect != null){
			ParticleSystem particle = effect.GetComponent<ParticleSystem>();
			if(particle != null){
				if(particle.isPlaying){
					particle.Stop();
				}
			}
		}
	}
	
	/*
		显示隐藏角色的机关动画
	*/
	public void showObj(string name){
		GameObject obj = GameObject.Find(gameObject.name+"_"+name);
		if(obj != null){
			Renderer objRenderer = obj.renderer;
			if(objRenderer != null){
				objRenderer.enabled = true;
			}
			
			Animator animator = obj.GetComponent<Animator>();
			if(animator != null){
				animator.Play(0);
			}
			
			// Child mesh renderers are enabled as well; hideObj mirrors this but leaves any
			// Animator untouched.
			MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer renderer in renderers){
				renderer.enabled = true;	
			}
		}
	}
	
	public void hideObj(string name){
		GameObject obj = GameObject.Find(gameObject.name+"_"+name);
		if(obj != null){
			Renderer objRenderer = obj.renderer;
			if(objRenderer != null){
				objRenderer.enabled = false;
			}
			
			MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer renderer in renderers){
				renderer.enabled = false;	
			}
		}
	}
	//IEnumerator 携程
	
	public void showBubble(Sprite sp){
		bubble.gameObject.SetActive(true);
		bubble_icon.GetComponent<SpriteRenderer>().sprite = sp;
		// The bubble hides itself 3 seconds later through delayCall.
		StartCoroutine(delayCall(3f,hideBubble));
		
	}
	
	//显示隐藏 所得卡片结果
	public void showResult(string name){
		
		GameObject resultObj = null;
		// Only win and lose select an object; any other name shows nothing but still schedules
		// hideResult, which turns both objects off.
		switch(name){
			case "win":
				resultObj = win;
				break;
			case "lose":
				resultObj = lose;
				break;
		}
		
		if(resultObj != null){
			resultObj.SetActive(true);
			
			Animator animator = resultObj.GetComponent<Animator>();
			if(animator != null){
				animator.Play(0);
			}
		}
		
		//强制关闭
		StartCoroutine(delayCall(3f,hideResult));
		
	}
	
	
	/// <summary>
	/// Waits the given seconds of scaled time, then runs the action; like any coroutine, it stops
	/// if this component's object is disabled or destroyed first.
	/// </summary>
	IEnumerator delayCall(float time,System.Action action){
		yield return new WaitForSeconds(time);
		action();
	}
	
	
	void hideBubble(){
		bubble.gameObject.SetActive(false);
	}
	
	void hideResult(){
		if(win != null){
			win.SetActive(false);
		}
		
		if(lose != null){
			lose.SetActive(false);
		}
	}

	
}
