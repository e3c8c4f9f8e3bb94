/*
 * Borderless progress window for a background job. The constructor stores the range, and Load
 * applies it to pgb_Amazing, which exists only after InitializeComponent. fn_delegateStart runs
 * the given action on a new BackgroundWorker. Each ReportProgress on bgw_Run adds one to the value
 * on the UI thread, and completion sets DialogResult and closes the form. Meanwhile a timer shows
 * the time since the start.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GalveVia.forms
{
    public partial class frm_delegate_Progress : frm_BASE
    {
        /// <summary>
        /// Public so a caller can change it while the job runs; the next progress report copies it
        /// to the bar.
        /// </summary>
        public int cls_int_Maximum;
        int cls_int_Minimum;
        int cls_int_Value;
        private DateTime cls_dtt_Start;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Maximum"></param>
        /// <param name="Minimum"></param>
        /// <param name="Value"></param>
        public frm_delegate_Progress(int Maximum = 10, int Minimum = 0, int Value = 0)
        {
            // Only stored here: the bar and label are created by InitializeComponent, and the
            // values are applied in Load.
            cls_int_Maximum = Maximum;
            cls_int_Minimum = Minimum;
            cls_int_Value = Value;

            InitializeComponent();
        }

        /// <summary>
        /// フォームが読み込まれた時に初期設定 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_delegate_Progress_Load(object sender, EventArgs e)
        {
            var __Control_SizeChange_AlignRight = new class_From_Control_DefaultSettings_instance.Control_SizeChange_AlignRight();
            __Control_SizeChange_AlignRight.Add(lbl_Value);

            var __ObjectMove_FormMove = new class_From_Control_DefaultSettings_instance.ObjectMove_FormMove(this, false);
            __ObjectMove_FormMove.Add(pgb_Amazing);
            __ObjectMove_FormMove.Add(pcb_Back);
            __ObjectMove_FormMove.Add(lbl_Value);
            __ObjectMove_FormMove.Add(lbl_timer);


            // Maximum is set before Value so the clamp in p_Value compares against the new
            // maximum.
            p_Maximum = cls_int_Maximum;
            p_Minimum = cls_int_Minimum;
            p_Value = cls_int_Value;
        }


        private void frm_delegate_Progress_Shown(object sender, EventArgs e)
        {
            this.TopMost = true;    //TopMostを再設定することでshow()状態でも最前面に
            this.BringToFront();
            this.Activate();        //アクティブ化

        }

        /// <summary>
        /// 最大値
        /// </summary>
        public int p_Maximum
        {
            get
            {
                return pgb_Amazing.Maximum;
            }
            set
            {
                pgb_Amazing.Maximum = value;
            }
        }
        /// <summary>
        /// 最小値
        /// </summary>
        public int p_Minimum
        {
            get
            {
                return pgb_Amazing.Minimum;
            }
            set
            {
                pgb_Amazing.Minimum = value;
            }
        }
        /// <summary>
        /// 現在値
        /// </summary>
        public int p_Value
        {
            get
            {
                return pgb_Amazing.Value;
            }
            set
            {
                // Values above the maximum are logged and clamped: with maximum 10, setting 12
                // shows 10. Values below the minimum are passed on without a check.
                if (p_Maximum < value)
                {
                    GalveVia.class_Developer_LorviDor.Console_Write("frm_delegate_Progress : Valueが最大を超えています。");
                    pgb_Amazing.Value = p_Maximum;
                }
                else
                    pgb_Amazing.Value = value;

                //Labelに%値代入


                double __dbl_Value = pgb_Amazing.Value;
                double __dbl_Max = p_Maximum;
                // For example, 50 of 200 gives "50/200 (25.0%)". This is double division, so a
                // maximum of 0 gives a non-number text rather than an exception.
                lbl_Value.Text = __dbl_Value.ToString() + "/" + __dbl_Max.ToString() + " (" + (__dbl_Value / __dbl_Max * 100).ToString("0.0") + "%)";

                // Repaints at once instead of waiting for the message loop.
                this.Update();
            }
        }
        /// <summary>
        /// 現在値を1加算
        /// </summary>
        public void fn_Value_pp()
        {
            // Goes through the setter, so the clamp and the label update both apply.
            p_Value += 1;
        }

        /// <summary>
        /// 処理スタート
        /// </summary>
        /// <param name="_Action"></param>
        public void fn_delegateStart(Action _Action)
        {
            // A call made while a job is running is ignored.
            if (bgw_Run.IsBusy)
                return;

            cls_dtt_Start = DateTime.Now;
            // A fresh worker per run, so handlers do not pile up across runs. The action has to
            // report through the current bgw_Run, not a reference taken before this call.
            bgw_Run = new BackgroundWorker();
            bgw_Run.WorkerReportsProgress = true;
            bgw_Run.DoWork += new DoWorkEventHandler((ss, _DoWorkEventArgs) =>
            {
                // Runs on a worker thread, so the action reports progress rather than touching
                // controls.
                _Action();
            });
            bgw_Run.ProgressChanged += new ProgressChangedEventHandler((ss, _ProgressChangedEventArgs) =>
            {
                if (pgb_Amazing.Maximum != cls_int_Maximum)
                    pgb_Amazing.Maximum = cls_int_Maximum;
                // The percentage argument is ignored; each report adds exactly one.
                p_Value += 1;
            });
            bgw_Run.RunWorkerCompleted += new RunWorkerCompletedEventHandler((ss, _RunWorkerCompletedEventArgs) =>
            {
                // Runs whether the action finished or threw. DialogResult tells the caller which:
                // OK when it finished, Abort when it threw.
                this.DialogResult = _RunWorkerCompletedEventArgs.Error == null ? DialogResult.OK : DialogResult.Abort;
                this.Close();
                //フォームを閉じる
            });

            bgw_Run.RunWorkerAsync();
            // The designer sets no Interval, so the timer ticks at the default 100 ms.
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Only the Hours component is used, so whole days drop out: 25 h 2 min shows
            // "01:02:00".
            TimeSpan __TimeSpan = DateTime.Now - cls_dtt_Start;
            string __str = __TimeSpan.Hours.ToString("00") + ":" + __TimeSpan.Minutes.ToString("00") + ":" + __TimeSpan.Seconds.ToString("00");
            // With about ten ticks a second, the label is set and repainted only when the shown
            // second changes.
            if (lbl_timer.Text != __str)
            {
                lbl_timer.Text = __str;
                this.Update();
            }
        }
    }
}
