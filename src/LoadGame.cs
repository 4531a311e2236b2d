/*
 * Waits two seconds, creates one GameManager from the prefab unless an object of that name already
 * exists, then loads the Menu scene two seconds later.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour {
    public GameObject background;
    public UILabel Message;
    public GameObject gm;
    void AddGM(){
        if(!GameObject.Find("GameManager")){
            GameObject GM = Instantiate(gm) as GameObject;
            GM.name = "GameManager";
        }
        Invoke ("LoadMenu", 2.0f);
    }

    void Start () {
        Invoke("AddGM", 2.0f);
    }

    void LoadMenu () {
        Application.LoadLevel("Menu");
    }

    void Update () {
        
    }
}
