/*
 * Extension methods that replace or offset one component of a Transform's position, rotation or
 * scale, a Rigidbody's velocity, or the alpha of a Text, Image or Material colour. Unity returns
 * these values as struct copies, so changing a field on the property itself would not reach the
 * object. Each method therefore reads the current value, builds a new Vector3 or Color with one
 * component changed, and assigns the whole value back.
 */
using UnityEngine;
using UnityEngine.UI;


public static class DateSetting  {
	/// <summary>
	/// This adds to the current local y instead of replacing it. For example, a local y of 2 with y
	/// = 0.5 gives 2.5, while x and z stay as they were.
	/// </summary>
	public static void AddLocalPositionY(this Transform transform , float y){
		Vector3 _v=new Vector3(transform.localPosition.x,transform.localPosition.y+y,transform.localPosition.z);
		transform.localPosition = _v;
	}
	/// <summary>
	/// The local setters work in parent space. For a root object, local and world values match.
	/// </summary>
	public static void SetLocalPositionX(this Transform transform , float x){
		Vector3 _v=new Vector3(x,transform.localPosition.y,transform.localPosition.z);
		transform.localPosition = _v;
	}
	public static void SetLocalPositionY(this Transform transform , float y){
		Vector3 _v=new Vector3(transform.localPosition.x,y,transform.localPosition.z);
		transform.localPosition = _v;
	}
	public static void SetLocalPositionZ(this Transform transform , float z){
		Vector3 _v=new Vector3(transform.localPosition.x,transform.localPosition.y,z);
		transform.localPosition = _v;
	}
	/// <summary>
	/// The world setters go through Transform.position. When the object has a rotated or scaled
	/// parent, setting world x can change more than one local component.
	/// </summary>
	public static void SetPositionX(this Transform transform , float x){
		Vector3 _v=new Vector3(x,transform.position.y,transform.position.z);
		transform.position = _v;
	}
	public static void SetPositionY(this Transform transform , float y){
		Vector3 _v=new Vector3(transform.position.x,y,transform.position.z);
		transform.position = _v;
	}
	public static void SetPositionZ(this Transform transform , float z){
		Vector3 _v=new Vector3(transform.position.x,transform.position.y,z);
		transform.position = _v;
	}
	/// <summary>
	/// Unity derives these Euler angles from the stored quaternion, so the unchanged axes are read
	/// back in their normalised form, usually 0 to 360. For example, a y that was set to -90 may
	/// come back as 270.
	/// </summary>
	public static void SetLocalEulerAnglesX(this Transform transform , float x){
		Vector3 _v=new Vector3(x,transform.localEulerAngles.y,transform.localEulerAngles.z);
		transform.localEulerAngles = _v;	
	}
	public static void SetLocalEulerAnglesY(this Transform transform , float y){
		Vector3 _v=new Vector3(transform.localEulerAngles.x,y,transform.localEulerAngles.z);
		transform.localEulerAngles = _v;	
	}
	public static void SetLocalEulerAnglesZ(this Transform transform , float z){
		Vector3 _v=new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,z);
		transform.localEulerAngles = _v;	
	}
	/// <summary>
	/// This is the world-space version. The angles are combined with the parent's rotation, so
	/// setting one world axis can change all three local angles.
	/// </summary>
	public static void SetEulerAnglesX(this Transform transform , float x){
		Vector3 _v=new Vector3(x,transform.eulerAngles.y,transform.eulerAngles.z);
		transform.eulerAngles = _v;	
	}
	public static void SetEulerAnglesY(this Transform transform , float y){
		Vector3 _v=new Vector3(transform.eulerAngles.x,y,transform.eulerAngles.z);
		transform.eulerAngles = _v;	
	}
	public static void SetEulerAnglesZ(this Transform transform , float z){
		Vector3 _v=new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,z);
		transform.eulerAngles = _v;	
	}
	/// <summary>
	/// Only localScale can be set this way. Transform's world scale (lossyScale) is read-only, so
	/// there are no world-scale variants.
	/// </summary>
	public static void SetLocalScaleX(this Transform transform , float x){
		Vector3 _v=new Vector3(x,transform.localScale.y,transform.localScale.z);
		transform.localScale = _v;	
	}
	public static void SetLocalScaleY(this Transform transform , float y){
		Vector3 _v=new Vector3(transform.localScale.x,y,transform.localScale.z);
		transform.localScale = _v;	
	}
	public static void SetLocalScaleZ(this Transform transform , float z){
		Vector3 _v=new Vector3(transform.localScale.x,transform.localScale.y,z);
		transform.localScale = _v;	
	}
	/// <summary>
	/// These setters overwrite one axis of the Rigidbody's velocity directly and leave the other
	/// two axes as the physics engine last left them.
	/// </summary>
	public static void SetVelocityX(this Rigidbody rigidbody , float x){
		Vector3 _v=new Vector3(x,rigidbody.velocity.y,rigidbody.velocity.z);
		rigidbody.velocity = _v;	
	}
	public static void SetVelocityY(this Rigidbody rigidbody , float y){
		Vector3 _v=new Vector3(rigidbody.velocity.x,y,rigidbody.velocity.z);
		rigidbody.velocity = _v;	
	}
	public static void SetVelocityZ(this Rigidbody rigidbody , float z){
		Vector3 _v=new Vector3(rigidbody.velocity.x,rigidbody.velocity.y,z);
		rigidbody.velocity = _v;	
	}
	/// <summary>
	/// The Add variants add to the current velocity component. For example, a velocity x of 3 with
	/// x = -1 gives 2.
	/// </summary>
	public static void AddVelocityX(this Rigidbody rigidbody , float x){
		Vector3 _v=new Vector3(rigidbody.velocity.x+x,rigidbody.velocity.y,rigidbody.velocity.z);
		rigidbody.velocity = _v;	
	}
	public static void AddVelocityY(this Rigidbody rigidbody , float y){
		Vector3 _v=new Vector3(rigidbody.velocity.x,rigidbody.velocity.y+y,rigidbody.velocity.z);
		rigidbody.velocity = _v;	
	}
	public static void AddVelocityZ(this Rigidbody rigidbody , float z){
		Vector3 _v=new Vector3(rigidbody.velocity.x,rigidbody.velocity.y,rigidbody.velocity.z+z);
		rigidbody.velocity = _v;	
	}
	/// <summary>
	/// Alpha is usually in the 0 to 1 range, where 0 is fully transparent. The r, g and b channels
	/// are kept. SceneManager uses SetImageA to fade its click blocker.
	/// </summary>
	public static void SetTextA(this Text text , float a){
		Color c = new Color(text.color.r, text.color.g, text.color.b, a);
		text.color = c;
	}
	public static void SetImageA(this Image image , float a){
		Color c = new Color(image.color.r, image.color.g, image.color.b, a);
		image.color = c;
	}
	/// <summary>
	/// This writes the material's main colour property. Every renderer that shares this Material
	/// instance sees the new alpha.
	/// </summary>
	public static void SetColorA(this Material material,float a){
		Color c = new Color(material.color.r, material.color.g, material.color.b, a);
		material.color = c;
	}
}
