using System;
using System.Threading;

namespace RenvaTix
{
    /// <summary>
    /// Receives the reports of a running operation: INIT with a CInitInfo, ACTION with a
    /// CActionInfo, ABEND with a CAbendInfo, DONE with a CBaseInfo, CANCEL with null.
    /// </summary>
    public delegate void delegateOperationInfo(COperation.InfoType Type, object ob);

    /// <summary>
    /// Base of every bootloader operation. Start runs InitAction, then Action until it calls
    /// CallCommand(Command.DONE), then ActionDone. A top-level operation runs on its own thread and
    /// ends with DONE, ABEND or CANCEL; a sub-operation runs on the caller's thread, reports only
    /// INIT and ACTION, and returns its result to the operation that started it.
    /// </summary>
    public abstract class COperation
    {
        public enum Type
        {
            ERASE,
            DOWNLOAD,
            DOWNLOADPROJECT,
            UPLOAD,
            VERIFY,
            READOUT_PROTECT,
            READOUT_UNPROTECT,
            WRITE_PROTECT,
            WRITE_UNPROTECT,
            FWCRC,
            ENBANK3,
            WRITESN,
            WRITEOPTIONBYTES,
            ENSLIB,
            DISSLIB,
        }

        public enum InfoType
        {
            INIT,
            ACTION,
            INFO,
            ABEND,
            CANCEL,
            DONE,
        }

        public enum Command
        {
            DONE,
        }

        public class CBaseInfo
        {
            public Type m_emType;
        }

        public class CInitInfo : CBaseInfo
        {
            // Operations without a file report an empty path, which the progress page shows as is.
            public string m_strFilePath = "";
            public uint m_uiFileSize;
            public string m_strName;

            public CInitInfo Copy()
            {
                return (CInitInfo)MemberwiseClone();
            }
        }

        public class CActionInfo : CBaseInfo
        {
            public uint m_uiFileStatus;
            public int m_iPercent;
        }

        public class CAbendInfo : CBaseInfo
        {
            public int m_iResult;
        }

        protected Type m_EmType;
        protected string m_strName;
        protected CBootLoader m_obBootLoader;
        protected CInitInfo m_InitInfo = new CInitInfo();
        protected CActionInfo m_ActionInfo = new CActionInfo();

        private delegateOperationInfo m_Info;
        private bool m_bSubOperation;
        private volatile bool m_bCancel;
        private bool m_bDone;

        protected COperation(CBootLoader obBootLoader)
        {
            m_obBootLoader = obBootLoader;
        }

        /// <summary>
        /// Builds the operation for a type. VERIFY, WRITESN and WRITEOPTIONBYTES are only built
        /// directly as sub-operations, so they give null here.
        /// </summary>
        public static COperation CreateOperetion(Type type, CBootLoader obBootLoader)
        {
            switch (type)
            {
                case Type.ERASE:
                    return new CErase(obBootLoader);
                case Type.DOWNLOAD:
                    return new CDownload(obBootLoader);
                case Type.DOWNLOADPROJECT:
                    return new CDownloadProject(obBootLoader);
                case Type.UPLOAD:
                    return new CUpload(obBootLoader);
                case Type.READOUT_PROTECT:
                    return new CReadoutProtect(obBootLoader);
                case Type.READOUT_UNPROTECT:
                    return new CReadoutUnProtect(obBootLoader);
                case Type.WRITE_PROTECT:
                    return new CWriteProtect(obBootLoader);
                case Type.WRITE_UNPROTECT:
                    return new CWriteUnProtect(obBootLoader);
                case Type.FWCRC:
                    return new CFWCRC(obBootLoader);
                case Type.ENBANK3:
                    return new CEnBank3(obBootLoader);
                case Type.ENSLIB:
                    return new CEnableSlib(obBootLoader);
                case Type.DISSLIB:
                    return new CDisableSlib(obBootLoader);
                default:
                    return null;
            }
        }

        public virtual void SetOperationInfoDelegate(delegateOperationInfo Info)
        {
            m_Info = Info;
        }

        public virtual void Cancel()
        {
            m_bCancel = true;
        }

        public abstract void SetParameters(object obj);

        public void SetSubOperation(bool bSubOperation)
        {
            m_bSubOperation = bSubOperation;
        }

        /// <summary>
        /// A top-level operation starts its thread and returns 0 at once; a sub-operation runs to
        /// the end and returns its result.
        /// </summary>
        public int Start()
        {
            m_bCancel = false;
            m_bDone = false;
            if (m_bSubOperation)
            {
                return Run();
            }
            Thread thread = new Thread(() => Run());
            thread.IsBackground = true;
            thread.Start();
            return 0;
        }

        private int Run()
        {
            m_ActionInfo.m_emType = m_EmType;
            m_ActionInfo.m_iPercent = 0;
            m_ActionInfo.m_uiFileStatus = 0;

            // INIT is raised once InitAction has filled the file path and size.
            int iRet = InitAction();
            if (iRet == 0 && !IsCancel())
            {
                Callback(InfoType.INIT);
                while (!m_bDone)
                {
                    iRet = Action();
                    if (iRet != 0 || IsCancel())
                    {
                        break;
                    }
                    Callback(InfoType.ACTION);
                }
                if (iRet == 0 && !IsCancel())
                {
                    iRet = ActionDone();
                }
            }

            if (m_bSubOperation)
            {
                return iRet;
            }
            if (iRet != 0)
            {
                CAbendInfo obAbend = new CAbendInfo();
                obAbend.m_emType = m_EmType;
                obAbend.m_iResult = iRet;
                Report(InfoType.ABEND, obAbend);
            }
            else if (IsCancel())
            {
                Report(InfoType.CANCEL, null);
            }
            else
            {
                CBaseInfo obDone = new CBaseInfo();
                obDone.m_emType = m_EmType;
                Report(InfoType.DONE, obDone);
            }
            return iRet;
        }

        protected virtual int InitAction()
        {
            m_InitInfo.m_emType = m_EmType;
            m_InitInfo.m_strName = m_strName;
            return 0;
        }

        protected abstract int Action();

        protected virtual int ActionDone()
        {
            return 0;
        }

        /// <summary>
        /// Single-step operations call this just before DONE: the step is complete.
        /// </summary>
        protected virtual void CalculatePercent()
        {
            m_ActionInfo.m_iPercent = 100;
        }

        protected virtual void CalculatePercent(object obj)
        {
            CalculatePercent();
        }

        protected void CallCommand(Command cmd)
        {
            if (cmd == Command.DONE)
            {
                m_bDone = true;
            }
        }

        protected void Callback(InfoType type)
        {
            if (type == InfoType.INIT)
            {
                // Each report gets the values of this moment: the page may show it after the operation has moved on.
                Report(type, m_InitInfo.Copy());
            }
            else if (type == InfoType.ACTION)
            {
                Report(type, m_ActionInfo);
            }
        }

        protected bool IsCancel()
        {
            return m_bCancel;
        }

        private void Report(InfoType type, object ob)
        {
            delegateOperationInfo Info = m_Info;
            if (Info != null)
            {
                Info(type, ob);
            }
        }
    }
}
