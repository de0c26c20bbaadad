/*
 * Declares asynchronous access to deployment files addressed by sub-path, which can be copied,
 * checked for existence or opened as streams.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace SolneDex
{
    interface IFileHelper
    {
        string LocalDirectory { get; }
        string DeploymentDirectory { get; }

        Task CopyDeploymentFile(String deploymentSubPath, string toPath);
        Task<bool> DeploymentFileExists(string deploymentSubPath);
        Task<Stream> GetDeploymentFileStream(string deploymentSubPath);
    }
}
