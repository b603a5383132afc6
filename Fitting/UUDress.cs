/*
 * Dresses a character with garments downloaded as asset bundles. Each garment is kept in slot
 * array u at the index GetMDType gives its type, with the role itself in slot 0. DressOn starts
 * the DressOns coroutine unless one is already running. That coroutine waits for Communicate to
 * finish changing the body, downloads the model and texture, and removes garments that clash with
 * the new one. It then copies the body's bone poses onto the garment and records the paths so
 * reDress can replay them. clothCode keeps two codes per garment for Communicate.setBodyAlpha, so
 * body parts hidden under a garment are shown again when it is removed. Update picks random idle
 * clips and plays the same clip on every occupied slot. Start must run before any dressing call,
 * because it creates the arrays and the bone map.
 */
using UnityEngine;
using System.Collections;

public class UUDress : MonoBehaviour {
	
	public GameObject role;
	public SkinnedMeshRenderer bodySkin;
	/// <summary>
	/// Holds nine slots, created in Start. Slot 0 is the role and slots 1 to 8 are garment types
	/// from GetMDType.
	/// </summary>
	public GameObject[] u = null;
	public AnimationClip[] ani;
	/// <summary>
	/// Holds the third dash-separated part of the last shoe path. Removing the shoes or undressing
	/// everything sets it to a placeholder, so the next shoe path counts as a new shoe.
	/// </summary>
	public string ThisShoes ="--";
	/// <summary>
	/// Maps each body bone name to its GameObject. It is filled in Start and used to pose garment
	/// bones by name.
	/// </summary>
	public Hashtable bonesObj = new Hashtable();
	public string[] MarkDressPath;
	public string[] MarkDressTexture;
	/// <summary>
	/// The key is a model name plus "1" or "2", and the value is the fourth or fifth part of that
	/// garment's path. The pair is handed back to setBodyAlpha with false when the garment comes
	/// off.
	/// </summary>
	public Hashtable clothCode = new Hashtable();
	public string currentTexture;
	public SkinnedMeshRenderer clothSkinRenderer;
	
	/// <summary>
	/// Set when PlayAnimation starts a transition clip, so that Update plays the matching loop clip
	/// once the transition ends.
	/// </summary>
	private bool idle0IsPlaying = false;
	private bool idle1IsPlaying = false;
	private Animation roleAni;
	/// <summary>
	/// Either 0 or 1, marking which idle family is currently playing.
	/// </summary>
	private int playingAnimation = 0;
	private bool jueseTestDressing = false;
	private bool Dressing = false;
	/// <summary>
	/// When true, DressOns loads no model and only swaps the texture on clothSkinRenderer if the
	/// texture path changed.
	/// </summary>
	private bool isExist = false;		// 颜色纹理，服装相同
	
	// Use this for initialization
	void Start () {
		
		// The size of 9 covers slot numbers 0 to 8 from GetMDType.
		u = new GameObject[9];		
		MarkDressPath = new string[9];
		MarkDressTexture = new string[9];
		
		u [0] = role;
		roleAni = role.GetComponent<Animation>();
		// Clips are added under their own names so that role and garments can later be played by
		// the same name.
		for(int z = 0 ;z < ani.Length ;z++){
			roleAni.AddClip(ani[z],ani[z].name);
		}
		roleAni.Play(ani[0].name);
		
		// Hashtable.Add throws if two body bones share a name.
		for (int i = 0; i < bodySkin.bones.Length; i++) {
			bonesObj.Add (bodySkin.bones [i].name, bodySkin.bones [i].gameObject);
		}
		
		// 离线模型设置缓存文件大小
		Caching.maximumAvailableDiskSpace = 209715200;		// 200MB
	}
	
	// 服装接口
	public void DressOn(string filePath,string texturePath){
		// A call made while a garment is still being put on is dropped and only logged.
		if(Dressing == false){
			StartCoroutine (DressOns (filePath, texturePath));
		}else{
			Debug.Log ("等上一个衣服穿完再穿！");
		}
	}
	
	// 服装方法
	public IEnumerator DressOns (string filePath,string texturePath) {
		
		Dressing = true;
		// The texture request starts before the model download, so both load at the same time; the
		// texture is awaited later.
		WWW wtexture = new WWW (texturePath);
		
		if(isExist == false){
			
			currentTexture = texturePath;
			// Parts of the split path: part 1 picks the slot, part 2 is the shoe name, and parts 3
			// and 4 are body-alpha codes. For example, "x-kuzi-a-b-c" gives slot 2 with codes "b"
			// and "c".
			string[] pathParts = filePath.Split('-');
			string modelName = pathParts[1];
			// GetMDType returns -1 for a name it does not list.
			int slot = GetMDType(modelName);
			
			if(slot == 4 || slot == 5){// 如果穿鞋
				// Choosing the shoe already worn takes it off and stops, so picking the same shoe
				// twice toggles it.
				if(ThisShoes == filePath.Split('-')[2] && u[slot] != null){	// 要穿的鞋和原来的相同，则脱去
					UnDressObj(slot);
					fillBodyHole(slot);
					ThisShoes = "++";
					Dressing = false;
					yield break;
				}else{										// 要穿的鞋和原来的不相同，则穿上新的
					string shoeName = filePath.Split('-')[2];
					ThisShoes = shoeName;
				}
			}
			
			// Yielding false waits one frame, so this polls until the body change finishes.
			while(this.gameObject.GetComponent<Communicate>().bodyChanging == true){
				yield return false;
			}
			
			if (role == null){
				print ("role 未指定");
			}
			// Version 1 lets a cached bundle for the same URL be reused.
			WWW www = WWW.LoadFromCacheOrDownload (filePath, 1);
			yield return www;
			if (www.error != null) {				// 模型下载失败
				Debug.LogError(www.error);
				Debug.Log("模型下载失败！！");
				Dressing = false;
				yield break;
			}
			
			// A path with more than three parts carries alpha codes, so body alpha is switched off
			// before the swap.
			if(pathParts.Length > 3){
				this.gameObject.GetComponent<Communicate> ().setBodyAlphaOff ();
			}
			
			// The old garment in this slot is destroyed directly, and the body areas it hid are
			// restored using its stored codes.
			if(u[slot] != null){		// 数组里有衣服，则先脱下原衣服
				
				Destroy(u[slot]);
				u[slot] = null;	// 销毁后清空占位为下一次新装衣服占位
				if(clothCode.ContainsKey(pathParts[1]+"1")){
					
					this.gameObject.GetComponent<Communicate>().setBodyAlpha((string)clothCode[pathParts[1]+"1"],(string)clothCode[pathParts[1]+"2"],false);
				}
				
			}else{		// 数组里没有衣服,根据穿的衣服，删除占位上原有的衣服（上衣、裙子、裤子、连衣裙、背包）
				
				// The slot is empty, so garments in slots that clash with this one are removed
				// instead.
				UnDressObj(slot);
				
			}
			
			// 穿上新衣并赋值模型
			Debug.Log("实例化模型");
			GameObject thiscloth = Instantiate(www.assetBundle.mainAsset) as GameObject;
			Debug.Log("实例化模型结束");
			SkinnedMeshRenderer clothSkin = thiscloth.GetComponentInChildren<SkinnedMeshRenderer> ();// 获取衣服蒙皮信息
			
			clothSkinRenderer = clothSkin;
			// A garment without a skinned mesh is discarded and Dressing is reset, so the next
			// call is accepted.
			if(clothSkin == null){ // 衣服出错，没蒙皮信息
				Debug.Log ("衣服错误，没有蒙皮信息");
				Destroy(thiscloth);
				www.assetBundle.Unload(false);
				Dressing = false;
				yield break;
			}
			
			// The garment stays hidden until its bones and texture are set.
			clothSkin.enabled = false;
			yield return thiscloth;
			
			thiscloth.name = modelName;
			u[slot] = thiscloth;
			thiscloth.transform.parent = role.transform.parent;
			thiscloth.transform.localRotation = Quaternion.identity;
			this.gameObject.GetComponent<UISwich> ().BlendCloth(clothSkin.sharedMesh);
			
			// Each cloth bone that has a body bone of the same name copies that bone's local pose;
			// cloth bones without a match keep their own.
			for(int bonenumber = 0;bonenumber < clothSkin.bones.Length;bonenumber++){
				string boneName = clothSkin.bones [bonenumber].name;
				if (bonesObj.ContainsKey (boneName)) {
					GameObject bodyBone = (GameObject)(bonesObj [boneName]);
					clothSkin.bones [bonenumber].localPosition = bodyBone.transform.localPosition;
					clothSkin.bones [bonenumber].localRotation = bodyBone.transform.localRotation;
					clothSkin.bones [bonenumber].localScale = bodyBone.transform.localScale;
				}
			}
			
			// The garment gets the same clips so that SysnAnimation can play them on it by name.
			for(int i = 0 ;i < ani.Length ;i++){
				thiscloth.GetComponent<Animation> ().AddClip (ani [i], ani [i].name);
			}
			
			Debug.Log("实例化贴图");
			// A texture error is only logged; the texture result is still assigned below.
			yield return wtexture;
			if(wtexture.error != null){
				Debug.LogError (wtexture.error);
				Debug.Log ("通信失败！！");
			}
			
			clothSkin.GetComponent<Renderer>().material.mainTexture = wtexture.texture; // 绑定贴图
			
			// Alpha codes are stored only when both downloads succeeded. An existing key is
			// overwritten, so wearing the same type again replaces its codes.
			if(pathParts.Length > 3 && www.error == null && wtexture.error == null){
				
				if(clothCode.ContainsKey(pathParts[1]+"1")){
					clothCode[pathParts[1]+"1"] = pathParts[3];
					clothCode[pathParts[1]+"2"] = pathParts[4];
				}else{
					clothCode.Add (pathParts[1]+"1",pathParts[3]);
					clothCode.Add (pathParts[1]+"2",pathParts[4]);
				}
				
				this.gameObject.GetComponent<Communicate>().setBodyAlpha(pathParts[3],pathParts[4],true);
			}
			
			clothSkin.enabled = true;
			// Recorded so that reDress can put this garment back on.
			MarkDressPath[slot] = filePath;
			MarkDressTexture[slot] = texturePath;
			
			// Unload(false) frees the bundle but keeps the garment already instantiated.
			www.assetBundle.Unload(false);
			www = null;
			
		}else{
			if(texturePath != currentTexture){
				currentTexture = texturePath;
				WWW wwTexture = new WWW (texturePath);
				yield return wwTexture;
				clothSkinRenderer.material.mainTexture = wwTexture.texture;
				
			}
		}
		
		// 动画同步
		
		int randAni = Random.Range (0, 11);
		if(randAni > 6){
			SysnAnimation (3);
		}else{
			SysnAnimation (5);
		}
		
		// Every exit path clears Dressing, so the next DressOn is accepted.
		Dressing = false;
	}
	
	// 脱去部分服装
	public void UnDressAll(){
		// Starts at 1 so the role in slot 0 is kept.
		for (int cloth = 1; cloth < u.Length; cloth++) {
			if(u[cloth] != null){
				fillBodyHole(cloth);
				u[cloth] = null;
			}
			
			// Set to null so that reDress skips these slots.
			MarkDressPath[cloth] = null;						// 服装一律脱去，衣服数组占位清情
			MarkDressTexture[cloth] = null;						// 服装一律脱去，衣服数组占位清情
			
			
		}
		ThisShoes = "a";
		isExist = false;
	}
	
	/// <summary>
	/// Clearing map: slot 1 clears 6; slot 2 clears 3 and 6; slot 3 clears 6 and 2; slots 4 and 5
	/// clear each other; slot 6 clears 1, 2 and 3; slots 7 and 8 clear nothing.
	/// </summary>
	private void UnDressObj(int slot){
		if(slot == 1){
			if(u[6] != null){
				fillBodyHole(6);			
			}
		}else if(slot == 2){
			if(u[3] != null){
				fillBodyHole(3);
			}
			if(u[6] != null){
				fillBodyHole(6);
			}
		}else if(slot == 3){
			if(u[6] != null){
				fillBodyHole(6);
			}
			if(u[2] != null){
				fillBodyHole(2);
			}
		}else if(slot == 4 ){
			if(u[5] != null){
				fillBodyHole(5);
			}
		}else if(slot == 5 ){
			if(u[4] != null){
				fillBodyHole(4);
			}
		}else if(slot == 6){
			if(u[1] != null){
				fillBodyHole(1);
				
			}
			
			if(u[2] != null){
				fillBodyHole(2);
			}
			
			if(u[3] != null){
				fillBodyHole(3);
			}			
		}
	}
	
	/// <summary>
	/// Destroy takes effect only at the end of the frame, so u[slot].name can still be read below.
	/// The slot must hold a garment, which every caller checks first.
	/// </summary>
	private void fillBodyHole(int slot){	// 脱去相应的衣服
		Destroy(u[slot]);
		MarkDressPath[slot] = string.Empty;
		MarkDressTexture[slot] = string.Empty;
		if(clothCode.ContainsKey(u[slot].name+"1")){
			this.gameObject.GetComponent<Communicate>().setBodyAlpha((string)clothCode[u[slot].name+"1"],(string)clothCode[u[slot].name+"2"],false);
		}
		u[slot] = null;
	}
	
	public void reDress(){
		// DressOns is started for each garment, as DressOn would drop all but the first; ThisShoes is
		// cleared so worn shoes are put back on, not taken off.
		ThisShoes = "++";
		// IsNullOrEmpty skips both slots emptied by fillBodyHole (empty string) and slots emptied
		// by UnDressAll (null).
		for(int i = 0; i < MarkDressPath.Length ;i++){
			if(!string.IsNullOrEmpty(MarkDressPath[i])){
				StartCoroutine (DressOns (MarkDressPath[i],MarkDressTexture[i]));
			}
		}
	}
	
	/// <summary>
	/// u[0] is the role, so SysnAnimation also drives roleAni. When its clip ends, a flagged
	/// transition is followed by its loop clip (4 after 1, 0 after 2) and the flags are cleared;
	/// otherwise PlayAnimation picks the next clip.
	/// </summary>
	void Update () {
		
		if(!roleAni.isPlaying){
			
			if(idle1IsPlaying){
				SysnAnimation(4);
			}
			
			if(idle0IsPlaying){
				SysnAnimation (0);
			}
			
			if(!idle1IsPlaying && !idle0IsPlaying){
				PlayAnimation();
			}else{
				idle0IsPlaying = false;
				idle1IsPlaying = false;
			}
		}
		
	}
	
	/// <summary>
	/// Stops and restarts clip aniNm on every occupied slot, including the role, so all of them
	/// stay in step.
	/// </summary>
	private void SysnAnimation(int aniNm){
		for(int i = 0;i < u.Length ;i++){
			if(u[i]!=null){
				Animation clothAni = u[i].GetComponent<Animation>();
				clothAni.Stop();
				if(ani[aniNm] != null){
					clothAni.Play(ani[aniNm].name);
				}
			}
		}
	}
	
	/// <summary>
	/// rand runs from 0 to 10. Values 5 to 10 pick idle0 and values 0 to 4 pick idle1. Switching
	/// families plays a transition clip first. For example, with playingAnimation at 1 and rand at
	/// 7, clip 2 plays, idle0IsPlaying is set, and Update plays clip 0 after it.
	/// </summary>
	private void PlayAnimation(){
		int rand = Random.Range(0, 11);
		if(rand > 4 && rand <= 11){		// 播放idle0
			if(playingAnimation == 1) {// 如果播放idle1,则接着播放idle01
				SysnAnimation (2);
				idle0IsPlaying = true;
				playingAnimation = 0;
			}else{
				SysnAnimation(0);
			}
		}else if(rand >= 0 && rand <= 4){	// 播放idle1
			if(playingAnimation == 0) {
				SysnAnimation (1);
				idle1IsPlaying = true;
				playingAnimation = 1;
			}else{
				SysnAnimation(4);
			}
		}else if(rand > 11 && rand <= 15 ){	// 播放idle2
			if(playingAnimation == 1){
				SysnAnimation(6);
			}
		}else if(rand > 15 && rand <= 18){
			if(playingAnimation == 1){
				SysnAnimation(7);
			}
		}
	}
	
	/// <summary>
	/// Maps a model name to its slot number in u, or returns -1 for a name not listed.
	/// </summary>
	private int GetMDType(string md){
		int type = -1;
		if(md == "shangyi"){
			type = 1;
		}else if(md == "kuzi"){
			type = 2;
		}else if(md == "qunzi"){
			type = 3;
		}else if(md == "xiezig"){
			type = 4;
		}else if(md == "xiezip"){
			type = 5;
		}else if(md == "lianyiqun"){
			type = 6;
		}else if(md == "bao"){
			type = 7;
		}else if(md == "--"){
			type = 8;
		}
		return type;
	}
}
