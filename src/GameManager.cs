using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager manager;

    public MonsterClass Monster;
    public ChildClass Child;

    public Transform ChildStartingPos;
    public Transform MonsterStartingPos;

    public List<PlayerController> players = new List<PlayerController>();
    public List<string> joysticks = new List<string>();

    public bool bMultiGame;
    public bool Lauched = false;

    private void Awake() //S'exécute avant tout (avant le Start)
    {
        if (manager == null) //Si le GM n'existe pas : on le crée
        {
            manager = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(manager != this)
        {
            if(ChildStartingPos != null)
                manager.ChildStartingPos = ChildStartingPos; //Sinon on détruit celui qui vient d'être créé, en gardant les infos nécessaires
            if(MonsterStartingPos != null)
                manager.MonsterStartingPos = MonsterStartingPos;
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 1)
        {
            Instantiate(Child, ChildStartingPos.position, ChildStartingPos.rotation);
            Instantiate(Monster, MonsterStartingPos.position, MonsterStartingPos.rotation);
            Cursor.visible = false;
        }
    }

    public void UpdateControllers()
    {
        players[0].Joystick = joysticks[0];
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }
}
