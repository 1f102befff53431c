/*
 * Drives one AR role. Each frame it copies the local pose of the scene object named ImageTarget_
 * plus its own name, resets the animator's order once the base state nears its end, and runs a
 * head turn toward the camera. A touch, from key A or the event_touch message, sets the animator's
 * canRotateHead parameter once the base state is nearly done. Whenever the base layer is in its
 * Empty state and no turn is running, the camera direction is measured; if it lies within 120
 * degrees, layers 1 and 2 get weight 1, and rotate_x and rotate_y ease toward targets until a
 * beckon state on layer 2 finishes and switches the layers off again.
 */
using UnityEngine;

public class RoleCtrl : MonoBehaviour {
	
	public Rigidbody rig;
	public Animator animator;
	
	public GameObject targetImage;
	
	/// <summary>
	/// Receives the chosen prop in setJBC; RoleEvents.showJBC and hideJBC then toggle that prop's
	/// renderer.
	/// </summary>
	public RoleEvents roleEvent;
	public Transform t_1;
	public Transform t_2;
	
	public Transform JBC_1;
	public Transform JBC_2;
	public Transform JBC_3;
	
	public bool in_attack=false;
	
	private AnimatorStateInfo currentBaseStage;
	
	/// <summary>
	/// Set by key A or by the event_touch message, and cleared once the base state passes 90% of
	/// its length.
	/// </summary>
	private bool isTouchScreen = false;
	/// <summary>
	/// True from the moment the camera falls inside the angle limits until the beckon state on
	/// layer 2 nears its end; while it is true, no new angle is measured.
	/// </summary>
	private bool canRotateHead = false;
	
	private float current_rotate_x=0f;
	private float current_rotate_y=0f;
	
	private float target_rotate_x = 1f;
	private float target_rotate_y = 1f;
	private float rotate_speed = 3f;
	
	/// <summary>
	/// Angle limits in degrees, and also the divisors that map a measured angle onto rotate_x and
	/// rotate_y, so those targets are at most 1 in size.
	/// </summary>
	private float fix_angle_x = 120f;
	private float fix_angle_y = 120f;
	
	private float roleHeightOrigin = 0.8f; //模型高度
	private float roleHeight = 1f;
	
	void Start () {
	
		// Each listener added here is removed in OnDestroy with the same delegate, so Messenger
		// does not keep calling a destroyed role.
		Messenger.AddListener("act_sp", actSpClickHandler);
		Messenger.AddListener("act_idel", actIdelClickHandler);
		Messenger.AddListener("act_backon", backOnClickHandler);
		Messenger.AddListener("event_touch", touchScreenHandler);
		
		// If the target is found, objects named after the role with _t_1 and _t_2 must also exist,
		// or .transform on the null Find result throws.
		targetImage = GameObject.Find("ImageTarget_"+this.name);
		if(targetImage != null){
			//眼睛球面位置 和 身体转动中心
			t_1 = GameObject.Find(this.name+"_t_1").transform;
			t_2 = GameObject.Find(this.name+"_t_2").transform;
		}
		
	}
	
	
	
	void Update () {
		if(targetImage != null){
			
			// The scale copied here also feeds roleHeight in UpdateHeadRotate.
			this.transform.localPosition = targetImage.transform.localPosition;
			this.transform.localRotation = targetImage.transform.localRotation;
			this.transform.localScale = targetImage.transform.localScale;
			
		}
		
		if(animator != null){
			
			currentBaseStage = animator.GetCurrentAnimatorStateInfo(0);
		
			// A value set through castOrder therefore lasts only until the current base state
			// passes 90%.
			if(currentBaseStage.normalizedTime > 0.9){
				animator.SetInteger("order",0);
			}
			
		}
		
		UpdateHeadRotate();
		
	}
	
	
	private void UpdateHeadRotate(){
		
		//角色的实时高度 (相机的地平面) = 原模型的基础高度 * 模型实时缩放的值
		roleHeight = roleHeightOrigin * transform.localScale.y;
		
		//TouchScreen
		if(!isTouchScreen && !canRotateHead && Input.GetKeyDown(KeyCode.A) && animator.layerCount > 1){
			isTouchScreen = true;
		}
		
		//判断touch是否结束 并且 允许转头
		AnimatorStateInfo toucheIdelInfo = animator.GetCurrentAnimatorStateInfo(0);
		// This sets only the animator parameter; the canRotateHead field changes only in the Empty
		// check below and when a beckon ends.
		if(isTouchScreen && toucheIdelInfo.normalizedTime >= 0.9f){
			animator.SetBool("canRotateHead",true);
			isTouchScreen = false;
		}
		
		//判断转头
		AnimatorTransitionInfo transitionInfo = animator.GetAnimatorTransitionInfo(0);
		
		//快要进入Empty的时候才做转头 并且模型不在touch状态中
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Empty") && !canRotateHead){
			//每次进入头部转动状态的时候清零
			current_rotate_x = 0f;
			current_rotate_y = 0f;
			
			//实际的高度
			roleHeight = roleHeightOrigin * transform.localScale.y;
			
			// hV points from the eye point to the camera; roleV is the reverse of the role's
			// forward axis.
			Vector3 hV = (Camera.main.transform.position - (transform.position + new Vector3(0,roleHeight,0)) ).normalized;
			Vector3 roleV = -transform.forward.normalized;
			
			Vector3 cameraPl = new Vector3(hV.x,0,hV.z);
			Vector3 rolePl = new Vector3(roleV.x,0,roleV.z);
			
			// Vector3.Angle returns 0 to 180 degrees; angle_x compares both directions flattened
			// onto the XZ plane, and angle_y compares them after dropping their x parts.
			float angle_x = Vector3.Angle(cameraPl,rolePl);
			
			
			Vector3 cameraV = new Vector3(0,hV.y,hV.z);
			Vector3 roleV2 = new Vector3(0,roleV.y,roleV.z);
			
			float angle_y = Vector3.Angle(cameraV,roleV2);
			
			//如果在固定角度内就转头 否则就继续待机
			if(angle_x <= fix_angle_x + float.Epsilon && angle_y <= fix_angle_y + float.Epsilon){
				canRotateHead = true;
				
				//转动权重1
				animator.SetLayerWeight(1,1f);
				animator.SetLayerWeight(2,1f);
				
				//算出的合法角度
				
				if(angle_x == 0f){
					angle_x = 0.01f;
				}
				
				// The sign picks the turn side. Example: angle_x of 60 gives -0.5 when hV.x is
				// larger and 0.5 otherwise, and angle_y of 30 gives target_rotate_y of 0.25.
				if(hV.x > roleV.x){
					target_rotate_x = - angle_x / fix_angle_x;
				}else{
					target_rotate_x = angle_x / fix_angle_x;
				}
				
				target_rotate_y = angle_y / fix_angle_y;
				
			}else{
				// When the camera is out of range, any pending touch is dropped and the animator
				// parameter is cleared on every frame spent in Empty.
				isTouchScreen = false;
				canRotateHead = false;
				animator.SetBool("canRotateHead",false);
			}
		}
		
		if(canRotateHead){
			// Lerp with t = deltaTime * 3 closes a share of the remaining gap each frame; at 60
			// fps that is 5%, so the value eases in rather than moving at a constant rate.
			current_rotate_x = Mathf.Lerp(current_rotate_x,target_rotate_x,Time.deltaTime * rotate_speed);
			animator.SetFloat("rotate_x",current_rotate_x);
			
			current_rotate_y = Mathf.Lerp(current_rotate_y,target_rotate_y,Time.deltaTime * rotate_speed);
			animator.SetFloat("rotate_y",current_rotate_y);
			
			//如果已经转到位了, 就表示准备好了 可以回收
			if((Mathf.Abs(target_rotate_x - current_rotate_x) <= 0.05f) && (target_rotate_y - current_rotate_y <= 0.05f)){
				//回收状态
				animator.SetBool("huiShou",true);
			}
			
			//如果处于回收状态 就检测权重 如果关闭了就表示回收完成
			AnimatorStateInfo currentBackonInfo = animator.GetCurrentAnimatorStateInfo(2);
			// Once beckonRight or beckonLeft passes 90%, both head layers drop to weight 0 and all
			// flags clear, so the next Empty state measures again.
			if(currentBackonInfo.IsName("beckonRight") || currentBackonInfo.IsName("beckonLeft")){
				if(currentBackonInfo.normalizedTime >= 0.9f){
					//权重标记为关闭
					animator.SetLayerWeight(1,0f);
					animator.SetLayerWeight(2,0f);
					
					animator.SetBool("huiShou",false);
					canRotateHead = false;
					animator.SetBool("canRotateHead",false);
				}
			}
		}
		
		Vector3 fromOriginR = Camera.main.transform.position;
		Vector3 fromOriginS = transform.position + new Vector3(0,roleHeight,0);
        Vector3 direction = fromOriginR - fromOriginS;
		//红线 -> 视野
		Debug.DrawRay(transform.position + new Vector3(0,roleHeight,0), direction, Color.red);
		
		//绿色 角色朝向
		Vector3 locaFr = transform.forward;
		// Both rays start at the eye point; the green one is scaled by scale.y so that its length
		// follows the model size.
		Debug.DrawRay(transform.position + new Vector3(0,roleHeight,0), -locaFr * transform.localScale.y, Color.green);
		
	}
	
	private void OnDestroy(){
		
		Messenger.RemoveListener("act_sp", actSpClickHandler);
		Messenger.RemoveListener("act_idel", actIdelClickHandler);
		Messenger.RemoveListener("act_backon",backOnClickHandler);
		Messenger.RemoveListener("event_touch", touchScreenHandler);
		
	}
	
	/*******************************/
	
	public void castOrder(int order){
		// Order 3 resets result to 0 before the order itself is set.
		if(order == 3){
			animator.SetInteger("result",0);
		}
		
		if(animator != null){
			animator.SetInteger("order",order);
		}
	}
	
	public void setResult(int result){
		
		if(animator != null){
			animator.SetInteger("result",result);
		}
		
	}
	
	public void setJBC(int jbc){
		
		// All three props are hidden first; the one picked stays hidden until RoleEvents.showJBC,
		// and values other than 1 to 3 leave roleEvent.jbc unchanged.
		JBC_1.renderer.enabled = false;
		JBC_2.renderer.enabled = false;
		JBC_3.renderer.enabled = false;
		
		switch(jbc){
			case 1:
				roleEvent.jbc = JBC_1;
				break;
			case 2:
				roleEvent.jbc = JBC_2;
				break;
			case 3:
				roleEvent.jbc = JBC_3;
				break;
			default:
				break;
		}
		
	}
	
	private void actSpClickHandler(){
		Debug.Log("Role button 0 click");
	}
	
	private void actIdelClickHandler(){
		Debug.Log("Role button 1 click");
	}
	
	private void backOnClickHandler(){
		Debug.Log("Role backOn click");
	}
	
	private void moveHandler(MoveInfo<float,float> info){
		Debug.Log("Role move h:"+info.h+" v:"+info.v);
	}
	
	private void touchScreenHandler(){
		
		// This has the same effect as key A in UpdateHeadRotate, but without checking the two
		// flags.
		if(animator.layerCount > 1){
			isTouchScreen = true;
		}
		
		Debug.Log("触屏啦");
		
	}
	
	
}
