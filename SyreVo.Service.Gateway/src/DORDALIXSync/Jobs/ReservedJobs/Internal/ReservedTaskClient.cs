using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal
{
    /// <summary>
    /// 물류공정과의 예약작업 관련 통신을 구현하는 객체입니다.
    /// </summary>
    public class ReservedTaskClient : IReservedTaskClient
    {
        private readonly IGatewayService gatewayService;

        public ReservedTaskClient(IGatewayService gatewayService)
        {
            this.gatewayService = gatewayService;
        }

        /// <summary>
        /// 해당 <see cref="taskId"/>에 해당하는 예약작업을 가져옵니다.
        /// </summary>
        /// <param name="taskId">예약작업의 고유식별자</param>
        /// <returns>예약작업 인스턴스</returns>
        public async Task<ReservedTask> PullReservedTask(string taskId)
        {
            return (await PullReservedTasks()).ReservedTasks.Find(t => t.Id == taskId);
        }

        /// <summary>
        /// 지금 대기하고 있는 예약작업 리스트를 가져옵니다.
        /// </summary>
        /// <returns>예약작업 응답 객체</returns>
        public async Task<ReservedTaskResponse> PullReservedTasks()
        {
            var clientRequestSettings = this.gatewayService.GetClientRequestSettings();

            var gwClient = KFSGWClient.Create(clientRequestSettings.DeviceRestUrl);
            gwClient.UpdateAccessTokenCallback = clientRequestSettings.UpdateAccessTokenCallback;

            var requestClientId = clientRequestSettings.AccessTokenRequest.ClientId;

            var response = await gwClient.GetReservedTasks(requestClientId, clientRequestSettings.AccessTokenRequest, this.gatewayService.GetProxy());

            response.ReservedTasks.RemoveAll(task => string.IsNullOrEmpty(task.Id));

            return response;
        }

        /// <summary>
        /// 예약작업을 진행하는 중에 진행 상황을 물류공정에 반영합니다. 
        /// </summary>
        /// <param name="reservedTaskId">물류공정이 알고 있는 예약작업의 고유식별자</param>
        /// <param name="progresses">상태 변경 결과 리스트</param>
        /// <returns>TMMS에게 응답</returns>
        public Task PostReservedTaskProgress(string reservedTaskId, List<ReservedTaskProgress> progresses)
        {
            var clientRequestSettings = this.gatewayService.GetClientRequestSettings();

            var gwClient = KFSGWClient.Create(clientRequestSettings.DeviceRestUrl);
            gwClient.UpdateAccessTokenCallback = clientRequestSettings.UpdateAccessTokenCallback;

            var requestClientId = clientRequestSettings.AccessTokenRequest.ClientId;

            return gwClient.PostReservedTaskStatus(reservedTaskId, progresses,
                requestClientId, clientRequestSettings.AccessTokenRequest, this.gatewayService.GetProxy());
        }
    }

}
