using UnityEngine;

/// <summary>
/// Вход - ребёнок с по путём к файлу
/// очищение при открытии папки!
/// </summary>
    public class Core_Folders : Core
    {
        /// <summary>
        /// Prefab is cloned for every row, and Player must carry the AudioSource that receives
        /// loaded clips.
        /// </summary>
        public GameObject Window, Prefab, Player;
        private string iconFolder, iconBack;
	    private GameObject ScrollView,Grid;
        private GameObject Close, Add;
	    /// <summary>
	    /// Holds the file row that is currently shown as pressed, or null when no file is selected;
	    /// the "Add" button opens only this row.
	    /// </summary>
	    private GameObject CurrentItem;
        /// <summary>
        /// DirLoad sets this flag once the listing succeeds, so the grid is repositioned a single
        /// time in LateUpdate rather than once for each row.
        /// </summary>
        private bool isNeedReposition;

        public override void _Start(GameObject obj)
        {
            switch (GetFunc(obj))
            {

            }
        }

        /// <summary>
        /// The back and folder rows both hold their target folder in a hidden "path" label, so both
        /// are handled by listing that folder.
        /// </summary>
        public override void _OnClick(GameObject obj) 
        {
                switch (GetFunc(obj))
                {
                case "back":Debug.Log ("back");
                    DirLoad(obj.transform.FindChild("path").GetComponent<UILabel>().text);
                    break;
                case "folder":Debug.Log ("folder");
                    DirLoad(obj.transform.FindChild("path").GetComponent<UILabel>().text);
                    break;
                case "file":Debug.Log ("file");
			    	// Clicking a different file moves the pressed state to it. Clicking the
			    	// selected file a second time releases it and clears the selection.
			    	if (CurrentItem!=obj){
				
			    		if (CurrentItem!=null){
			    			CurrentItem.GetComponent<UIButton>().state=UIButtonColor.State.Normal;
			    		}
                        CurrentItem = obj;
                        CurrentItem.GetComponent<UIButton>().state = UIButtonColor.State.Pressed; 
                    }
                    else   {Debug.Log ("WTF");CurrentItem.GetComponent<UIButton>().state=UIButtonColor.State.Normal;CurrentItem=null;}
                    break;

                 case "Close":
                        CloseWin();
                        break;
                // "Add" does nothing until a file row has been selected with a single click.
                case "Add":
                        Debug.Log("click on OPEN");
                        if (CurrentItem != null)
                        {
                         Debug.Log ("current item != null");
                        OpenFile(CurrentItem);
                        }
                        break;

            }
        }

        /// <summary>
        /// A double-click opens a file row at once, without going through the selection.
        /// </summary>
        public override void _OnDoubleClick(GameObject obj)
        {
            switch (GetFunc(obj))
            {
                case "file":
                  OpenFile(obj);
                        break;
            }
        }

        /// <summary>
        /// This is called when the "Close" message arrives, which OnClick registers as the escape
        /// message. Closing also clears that message.
        /// </summary>
        public override void _ReciveMessage(string func, int from)
        {
            switch(func)
{
case "Close":CloseWin();SetEscapeMessege(string.Empty);break;
}
        }
        /// <summary>
        /// Hides the window by pushing both panels to depth and sorting order -1, the reverse of
        /// OnClick. It also de-associates the Close and Add buttons.
        /// </summary>
        private void CloseWin()
        {
            DeAssociate(Close);
            DeAssociate(Add);
            Window.GetComponent<UIPanel>().depth = -1;
            Window.GetComponent<UIPanel>().sortingOrder = -1;
            ScrollView.GetComponent<UIPanel>().depth = -1;
            ScrollView.GetComponent<UIPanel>().sortingOrder = -1;  
        }
        private void OpenFile(GameObject _obj)
        {
            // The collider is disabled so the same row cannot start a second load; it is
            // re-enabled when the load ends.
            _obj.GetComponent<BoxCollider>().enabled = false;
              Debug.Log("open FIle");  
        StartCoroutine(DoLoadAudioFile(0.2f,_obj.transform.FindChild("path").GetComponent<UILabel>().text,_obj));
        }
        /// <summary>
        /// Destroys every row under Grid so that a new listing starts empty.
        /// </summary>
        private void ClearScrollView()
        {
            for (var i = 0; i < Grid.transform.childCount; i++)
            {
                Destroy(Grid.transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// Rebuilds the grid for scr_path in this order: a "&lt;&lt;" back row pointing at the
        /// parent (left out at a root), then one row per subfolder, then one row per playable file.
        /// Each row stores its full path in its "path" label, which the click handlers read back.
        /// </summary>
        private void DirLoad(string scr_path)
        {
            ClearScrollView();
            Transform child;
            // UpFolder returns its input unchanged at a root, so the back row appears only when a
            // parent exists.
            var path = UpFolder(scr_path);
            if (path != scr_path)
            {
                var backItem = Instantiate(Prefab) as GameObject;
                backItem.gameObject.transform.parent = Grid.transform;
                backItem.transform.localScale = new Vector3(1, 1, 1);
                // Each row is stretched to the scroll view panel's width and tied to its
                // UIScrollView so that dragging a row scrolls the list.
                backItem.GetComponent<UIWidget>().width = (int)ScrollView.GetComponent<UIPanel>().width;
                child = backItem.transform.FindChild("Label");
                child.GetComponent<UILabel>().text ="<<";
                child = backItem.transform.FindChild("path");
                child.GetComponent<UILabel>().text = path;
                child = backItem.transform.FindChild("icon");
                child.GetComponent<UISprite>().spriteName = string.Empty;
                backItem.GetComponent<UIDragScrollView>().scrollView = ScrollView.GetComponent<UIScrollView>();
                Associate(backItem, "back");
            }
           try
            {
            string[] dirs = System.IO.Directory.GetDirectories(scr_path);
            if (dirs.Length > 0)
            {
                for (var i = 0; i < dirs.Length; i++)
                {
                    var item = Instantiate(Prefab) as GameObject;
                    item.gameObject.transform.parent = Grid.transform;
                    item.transform.localScale = new Vector3(1, 1, 1);
                    item.GetComponent<UIWidget>().width = (int)ScrollView.GetComponent<UIPanel>().width;
                    child = item.transform.FindChild("Label");
                    child.GetComponent<UILabel>().text =  FolderName(dirs[i]);
                    child = item.transform.FindChild("path");
                    child.GetComponent<UILabel>().text = dirs[i];
                    child = item.transform.FindChild("icon");
                    child.GetComponent<UISprite>().spriteName = iconFolder;
                    item.GetComponent<UIDragScrollView>().scrollView = ScrollView.GetComponent<UIScrollView>();
                    Associate(item, "folder");
                }
            }

                string[] files = System.IO.Directory.GetFiles(scr_path);
            if (files.Length > 0)
            {
                for (var i = 0; i < files.Length; i++)
                {

                        System.IO.FileInfo fileinfo = new System.IO.FileInfo(files[i]);
                        bool noOpen = false;
                        // Files over 38,000,000 bytes are left out of the list, so they can never
                        // be opened.
                        if (fileinfo.Length > 38000000) { noOpen = true; }

                        // Only files whose last three characters read "mp3" or "wav", in any case,
                        // get a row.
                        if (GetPostfixByPath(files[i]) == "mp3"||GetPostfixByPath(files[i]) == "wav")
                        {
                            if (!noOpen)
                            {
                                var item = Instantiate(Prefab) as GameObject;
                                item.gameObject.transform.parent = Grid.transform;
                                item.transform.localScale = new Vector3(1, 1, 1);
                                item.GetComponent<UIWidget>().width = (int)ScrollView.GetComponent<UIPanel>().width;
                                child = item.transform.FindChild("Label");
                                child.GetComponent<UILabel>().text = FolderName(files[i], false);
                                child = item.transform.FindChild("path");
                                child.GetComponent<UILabel>().text = files[i];
                                child = item.transform.FindChild("icon");
                                child.GetComponent<UISprite>().spriteName = string.Empty;
                                item.GetComponent<UIDragScrollView>().scrollView = ScrollView.GetComponent<UIScrollView>();
                                Associate(item, "file");

                            }
                        }
                    
                }
            }
                // Reached only if both listings succeed. When access is denied, the catch below
                // lists the parent instead.
                isNeedReposition = true;
            }
        catch (System.UnauthorizedAccessException)
            {
               // A root gives back the same path, and there is no level above it to list.
               if (path != scr_path)
               DirLoad(path);
            }

        }
        /// <summary>
        /// Поднимаемся на папку выше. Для получения грамотного пути следует удалить последний слеш.
        /// </summary>
        /// <returns> на папку выше или точно такой же путь что и был введён</returns>
        private string UpFolder(string str_input)
        {
            string output = string.Empty;
            string currentname=string.Empty;
            int ForRoot = 1; // если совпадет путь и такойже путь то вернем путь без измениний
            // Walks every character except the last, collecting text up to each separator.
            // Skipping the last character lets a trailing slash count as part of the current
            // folder. For example, "C:/Music/a" gives "C:/Music/", and "C:/Music/" gives "C:/".
            for (var i = 0; i < str_input.Length - 1; i++)
            {
                 currentname += str_input[i];
                if (str_input[i]=='/'||str_input[i]=='\\'){ForRoot--; output += currentname; currentname = string.Empty; }
                  
            }
            // ForRoot is still 1 when no separator was seen before the last character, as with
            // "C:/" or "/". The input is then returned unchanged, and callers treat that as being
            // at a root.
            if (ForRoot > 0) { return str_input; }
            return output;          
        }

        /// <summary>
        /// Взять корнивую папку 
        /// </summary>
        /// <returns></returns>
        private string SearchRootPath()
        {
            var outpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
            while (outpath != UpFolder(outpath))
            {
                try
                {
                    outpath = UpFolder(outpath);
                }
                catch (System.UnauthorizedAccessException)
                {
                    break;
                }
            }
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
        }

        /// <summary>
        /// Keeps only the text after the last '/' or '\', so "C:/Music/song.mp3" gives "song.mp3".
        /// A path that ends in a separator gives an empty string.
        /// </summary>
        private string FolderName(string Path,bool isFolder=true)
        {
            string output = string.Empty;
            for (int i = 0; i < Path.Length; i++)
            {
                output += Path[i];
                if (Path[i] == '/'||Path[i]=='\\') output = string.Empty;
                
            }
            return output;
        }

        private string GetPostfixByPath(string path)
        {
            string postfix = string.Empty;
            // Takes the last three characters in lower case, so "song.MP3" gives "mp3"; a path
            // shorter than three characters throws.
            for (int i = path.Length - 3; i < path.Length; i++) postfix += path[i];
            return postfix.ToLower();
        }
        /// <summary>
        /// Waits waitTime seconds and then starts the actual load as a separate coroutine.
        /// </summary>
        private System.Collections.IEnumerator DoLoadAudioFile(float waitTime, string path,GameObject item)
        {

            Debug.Log("DoLoad");
            yield return new WaitForSeconds(waitTime);
            StartCoroutine(LoadAudioFile(path,item));
        }
        private System.Collections.IEnumerator LoadAudioFile(string path,GameObject item)
        {
            Debug.Log("LOAD!!!!");
            AudioClip new_clip = null;
            string type = GetPostfixByPath(path);
            WWW www = new WWW("file: //" + path);

            yield return www;

            if (www.error != null)
            { 
                Debug.Log(www.error);
                www.Dispose();
                www = new WWW("file://" + path);
                yield return www;
                if (www.error != null)
                {
                    //если ошибка то подставляем до свиданья мы сохраним только
                    //загрузку пк и андроида
                    Debug.Log(www.error);
                    www.Dispose();
                   www = new WWW("file:///" + path);
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                        www.Dispose();
                        item.GetComponent<BoxCollider>().enabled = true;
                    }
                }
            }
        
            if (www.error == null)
            {
                // The clip type follows the file's extension, so only "mp3" and "wav" produce a
                // clip here.
                if (type == "mp3") new_clip = www.GetAudioClip(false, false, AudioType.MPEG);
                else if(type == "wav") new_clip = www.GetAudioClip(false, false, AudioType.WAV);
                // Re-enabling the row, swapping the clip and closing the window all happen only
                // when the download reports full progress.
                if (www.progress == 1)
                {
                    item.GetComponent<BoxCollider>().enabled = true;
                    Debug.Log("load is complite platform =" + Application.platform);
                    
                    // Removes the last four characters, which are the extension with its dot, and
                    // then keeps the file name. For example, "C:/Music/song.mp3" becomes "song".
                    new_clip.name = FolderName(item.transform.FindChild("path").GetComponent<UILabel>().
                        text.Substring(0, item.transform.FindChild("path").GetComponent<UILabel>().
                        text.Length - 4), false);

                    // The player is stopped before its clip is replaced, and playback time is
                    // reset to the start of the new clip.
                    Player.GetComponent<AudioSource>().Stop();
                    Player.GetComponent<AudioSource>().clip = new_clip;                   
                    Player.GetComponent<AudioSource>().time = 0;
                // At most one wave renderer is initialised; WaveRenderer is checked first and
                // WaveRenderer3 is used only when the first is absent.
                if (Player.GetComponent<WaveRenderer>() != null) { Player.GetComponent<WaveRenderer>().InitMain(); Player.GetComponent<WaveRenderer>().InitForProgress(); }
                else if (Player.GetComponent<WaveRenderer3>()!=null) { Player.GetComponent<WaveRenderer3>().InitMain(); Player.GetComponent<WaveRenderer3>().InitForProgress(); }
                    
                    CloseWin();
                    www.Dispose();
                    www = null;
                    // Runs after the WWW is disposed and nulled, so that assets no longer
                    // referenced can be released.
                    Resources.UnloadUnusedAssets();
                }
            }
        }

        /// <summary>
        /// Leaves the "Background" sprite unchanged unless it has an atlas that contains
        /// SpriteName.
        /// </summary>
        private void SetSprite(GameObject obj, string SpriteName)
        {
            if (obj.transform.FindChild("Background").GetComponent<UISprite>().atlas == null || obj.transform.FindChild("Background").GetComponent<UISprite>().atlas.GetSprite(SpriteName) == null) return;
            obj.transform.FindChild("Background").GetComponent<UISprite>().spriteName = SpriteName;
        }

        void Awake()
        {
            _init(buttons, functions);
            iconBack = "Up";
            // The folder rows get the "File_S" icon, while file rows and the back row get an empty
            // sprite name.
            iconFolder = "File_S";
        }

        /// <summary>
        /// Opens the window by raising the window panel to depth 20 and the scroll view to 21, so
        /// the list draws above the frame. It then associates the buttons, registers "Close" for
        /// Escape and lists the persistent data folder.
        /// </summary>
        void OnClick()
        {
            Window.GetComponent<UIPanel>().depth = 20;
            Window.GetComponent<UIPanel>().sortingOrder = 2;

            ScrollView.GetComponent<UIPanel>().depth = 21;
            ScrollView.GetComponent<UIPanel>().sortingOrder = 2;
            Associate(Close, "Close");
            Associate(Add, "Add");
            SetEscapeMessege("Close");
            DirLoad(Application.persistentDataPath);
        }

	// Use this for initialization
	void Start () {
        // DirLoad, CloseWin and LateUpdate use these references, so they are read from the
        // tracer_obj on Window before the browser is opened.
        ScrollView = Window.GetComponent<tracer_obj>().ScrollView;
        Grid = Window.GetComponent<tracer_obj>().Grid;
        Close = Window.GetComponent<tracer_obj>().close;
        Add = Window.GetComponent<tracer_obj>().Add;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Repositioning the grid happens here, after the rows were created, and then the scroll view
    /// updates its position to fit the new content.
    /// </summary>
    void LateUpdate()
    {
        if (isNeedReposition)
        {
            Grid.GetComponent<UIGrid>().Reposition();
            ScrollView.GetComponent<UIScrollView>().UpdatePosition();
            isNeedReposition = false;
        }
    }
}
